using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMN3.Map;
using omn3Functions.Shared.Map;
using TelreTra.Interfaces;
using Xamarin.Forms;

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

        /// <summary>
        /// The URLs of the tiles at the map type's deepest level that cover the rectangle: the map
        /// type's tile URL with each tile's quadkey in place of "{quadkey}"; none when it has no tile
        /// URL.
        /// </summary>
        private static async Task<IEnumerable<string>> GetTileURL(wgs84Rect aRect, int mapTypeId)
        {
            var mapTypeService = DependencyService.Resolve<IMapTypeService>();
            var tileUrl = await mapTypeService.Tiles1Async(mapTypeId);
            if (string.IsNullOrEmpty(tileUrl))
                return new List<string>();

            var level = await mapTypeService.MaxZoomAsync(mapTypeId);
            var last = (1 << level) - 1;
            var topLeft = GoogleMaps.LatLonToPixel(aRect.TR.lat, aRect.BL.lon, level);
            var bottomRight = GoogleMaps.LatLonToPixel(aRect.BL.lat, aRect.TR.lon, level);

            var urls = new List<string>();
            for (int x = (int)(topLeft.X / 256); x <= Math.Min(last, (int)(bottomRight.X / 256)); x++)
                for (int y = (int)(topLeft.Y / 256); y <= Math.Min(last, (int)(bottomRight.Y / 256)); y++)
                    urls.Add(tileUrl.Replace("{quadkey}", GoogleMaps.TileXYToQuadKey(x, y, level)));
            return urls;
        }
    }
}
