using ALVATIA.Grids.GPs;
using TelreTra.Interfaces;

namespace TelreTra.Services.Geolocation
{
    /// <summary>
    /// Keeps the map on the GPS position while AutoCentre is on.
    /// </summary>
    public class GeolocationService
    {
        public static GeolocationService Instance { get; } = new GeolocationService();

        public bool AutoCentre { get; set; }

        /// <summary>
        /// Centres the map on the GPS device's last position, if it has one, when AutoCentre is on.
        /// </summary>
        public void CentreMapOnLocation(IMMC aMap)
        {
            var location = OMN3.App.Resolve<IGPSConnectionService>().Location;
            if (AutoCentre && location != null)
                aMap.SetCentre(new GPGrid_WGS84 { Latitude = location.Latitude, Longitude = location.Longitude }, false);
        }
    }
}
