using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelreTra.Map
{
    /// <summary>
    /// The areas whose map data is held, as the program's database keeps them.
    /// </summary>
    public class RectangleCollection
    {
        private List<CachedRectangle> _rectangles = new List<CachedRectangle>();

        public async Task LoadFromDbAsync()
        {
            _rectangles = await Task.Run(() =>
            {
                using (var handler = DownloadHandler.Create())
                    return handler.Rectangles();
            });
        }

        public CachedRectangle Locate(double aLat, double aLon)
        {
            return _rectangles.FirstOrDefault(r => r.Contains(aLat, aLon));
        }

        /// <summary>
        /// The held area that holds the whole area between the corners; every map type is held for
        /// the same areas.
        /// </summary>
        public CachedRectangle LocateGps(double aTopLeftLat, double aTopLeftLon, double aBottomRightLat, double aBottomRightLon, int aMapTypeId)
        {
            return _rectangles.FirstOrDefault(r => r.Contains(aTopLeftLat, aTopLeftLon) && r.Contains(aBottomRightLat, aBottomRightLon));
        }

        /// <summary>
        /// The area made, or grown from the held area at the top left corner, to hold the area
        /// between the corners; null when a held area holds it already.
        /// </summary>
        public CachedRectangle MakeOrResizeWithLocationAndWgs84(double aTopLeftLat, double aTopLeftLon, double aBottomRightLat,
            double aBottomRightLon, DatabaseCachedMaps aCachedMaps)
        {
            if (LocateGps(aTopLeftLat, aTopLeftLon, aBottomRightLat, aBottomRightLon, 0) != null)
                return null;

            var rectangle = Locate(aTopLeftLat, aTopLeftLon);
            if (rectangle == null)
            {
                rectangle = new CachedRectangle
                {
                    TopLeftLat = aTopLeftLat,
                    TopLeftLon = aTopLeftLon,
                    BottomRightLat = aBottomRightLat,
                    BottomRightLon = aBottomRightLon
                };
                _rectangles.Add(rectangle);
            }
            else
            {
                rectangle.TopLeftLat = Math.Max(rectangle.TopLeftLat, aTopLeftLat);
                rectangle.TopLeftLon = Math.Min(rectangle.TopLeftLon, aTopLeftLon);
                rectangle.BottomRightLat = Math.Min(rectangle.BottomRightLat, aBottomRightLat);
                rectangle.BottomRightLon = Math.Max(rectangle.BottomRightLon, aBottomRightLon);
            }

            aCachedMaps.Changed((rectangle.TopLeftLat + rectangle.BottomRightLat) / 2, (rectangle.TopLeftLon + rectangle.BottomRightLon) / 2);
            return rectangle;
        }
    }
}
