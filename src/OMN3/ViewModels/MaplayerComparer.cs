using System.Collections.Generic;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Orders map names by resolution, the finest scale first.
    /// </summary>
    public class MaplayerComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return MapService.ScaleOf(x).CompareTo(MapService.ScaleOf(y));
        }
    }
}
