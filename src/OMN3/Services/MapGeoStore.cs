using OMN3.Utils;
using TelreTra.DataObject;
using TelreTra.Interfaces;

namespace OMN3.Services
{
    /// <summary>
    /// The store of the maps' geographic data, in Geo's folder, and of the GPS position the map
    /// shows: each fix is kept and the map painted again with it.
    /// </summary>
    public class MapGeoStore : GPSLocationHostedService
    {
        public MapGeoStore(IGPSConnectionService gpsConnectionService)
            : base(gpsConnectionService)
        {
        }

        public string Folder => Geo.Directory;

        /// <summary>
        /// The last fix while the GPS is on, else null.
        /// </summary>
        public GPSLocation Position => _gpsConnectionService.GPSOn ? _position : null;

        private GPSLocation _position;

        protected override void Record(GPSLocation location)
        {
            _position = location;
            StaticDataNew.Map?.SpeedRender(false);
        }
    }
}
