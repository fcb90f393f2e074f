using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMN3.Map;

namespace TelreTra.Map
{
	public static partial class MapQuadLogic
	{
        /// <summary>
        /// Returns tile URLs for every rectangle, in the order of the input rectangles; an empty
        /// list gives an empty result.
        /// </summary>
        public static async Task<List<string>> GetTileURLs(List<wgs84Rect>wgs84Rects, int mapTypeId)
        {
            var quads = new List<string>();
            // Each rectangle is awaited before the next starts, so lookups run one at a time and
            // the output order stays stable.
            foreach (var item in wgs84Rects)
                quads.AddRange(await GetTileURL(item, mapTypeId));

            return quads;
        }
    }
}
