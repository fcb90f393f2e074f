using System;
using omn3Functions.Shared.Map;
using SQLite;

namespace TelreTra.Map
{
    /// <summary>
    /// An area whose map data is held, kept in the program's database.
    /// </summary>
    public class CachedRectangle
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public double TopLeftLat { get; set; }
        public double TopLeftLon { get; set; }
        public double BottomRightLat { get; set; }
        public double BottomRightLon { get; set; }

        /// <summary>
        /// The deepest level of detail at which the area fits an image of 1920 by 1200 pixels.
        /// </summary>
        public int Level
        {
            get
            {
                var level = 20;
                while (level > 0)
                {
                    var (left, top) = GoogleMaps.LatLonToPixel(TopLeftLat, TopLeftLon, level);
                    var (right, bottom) = GoogleMaps.LatLonToPixel(BottomRightLat, BottomRightLon, level);
                    if (Math.Abs(right - left) <= 1920 && Math.Abs(bottom - top) <= 1200)
                        break;
                    level--;
                }
                return level;
            }
        }

        public bool Contains(double aLat, double aLon)
        {
            return aLat <= Math.Max(TopLeftLat, BottomRightLat) && aLat >= Math.Min(TopLeftLat, BottomRightLat)
                && aLon >= Math.Min(TopLeftLon, BottomRightLon) && aLon <= Math.Max(TopLeftLon, BottomRightLon);
        }
    }
}
