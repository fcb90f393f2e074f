using System;

namespace TelreTra.Map
{
    /// <summary>
    /// Tells its callback the position of each area of held map data that is made or grown.
    /// </summary>
    public class DatabaseCachedMaps
    {
        private readonly Action<double, double> _changed;

        public DatabaseCachedMaps(Action<double, double> aChanged)
        {
            _changed = aChanged;
        }

        public void Changed(double aLat, double aLon)
        {
            _changed(aLat, aLon);
        }
    }
}
