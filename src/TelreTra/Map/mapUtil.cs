using System.Linq;
using ALVATIA.Map;

namespace TelreTra.Map
{
    public static class mapUtil
    {
        /// <summary>
        /// Shows the loaded GPX files of those names on the map.
        /// </summary>
        public static void showMap(string[] aNames)
        {
            foreach (var gpx in GPXManager.GPXS?.Where(x => aNames.Contains(x.name)) ?? Enumerable.Empty<GPX>())
                gpx.ShowOnMap = true;
        }
    }
}
