using System.Linq;
using OMN2Core;

namespace TelreTra.socket
{
    /// <summary>
    /// Fills the "points in your area" list from the received point files.
    /// </summary>
    public static class BspointsFill1
    {
        /// <summary>
        /// Orders the received files by name, and shows every one of them on the map when all
        /// points are to be shown.
        /// </summary>
        public static void loadbspointsinyourareaFromUnsortedData()
        {
            ThirdPartyAction.ForwardDataPoints1 = ThirdPartyAction.ForwardDataPoints1
                .OrderBy(x => x.gpx?.name).ToList();
            foreach (var data in ThirdPartyAction.ForwardDataPoints1.Where(x => x.gpx != null))
                data.gpx.ShowOnMap = R.showAllDataPoints;
        }
    }
}
