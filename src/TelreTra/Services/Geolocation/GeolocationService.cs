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

        /// <summary>
        /// The app's geolocation view model keeps it, as Centred: moving the map by hand turns it off.
        /// </summary>
        public bool AutoCentre
        {
            get => OMN3.App.SharedApp?.GeolocationVM.Centred ?? false;
            set => OMN3.App.SharedApp.GeolocationVM.Centred = value;
        }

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
