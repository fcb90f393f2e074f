using System.Collections.Generic;
using ALVATIA.Map;

namespace TelreTra
{
    /// <summary>
    /// A set of GPX documents to search or draw.
    /// </summary>
    public class MapList : List<GPX>
    {
        public MapList()
        {
        }

        public MapList(GPX aGpx)
        {
            Add(aGpx);
        }
    }
}
