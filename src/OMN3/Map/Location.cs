/*
 * Holds a map position as a wgs84Pt together with a map type, zoom and level of detail, scaling
 * degrees by one million for the point. Only the latitude/longitude constructor and the setters
 * store a position. The other constructors leave every field at its default.
 */
namespace OMN3.Map
{
    public class Location
    {
        private wgs84Pt _WGS84Pt;
        private int _MapTypeId;
        private float _Zoom;
        private int _LevelOfDetail;
        public Location()
        {
        }
        public Location(wgs84Pt wgs84Pt, int mapTypeId, float zoom, int levelOfDetail)
        {
        }

        public Location(wgs84Pt wgs84Pt, int mapTypeId)
        {
        }
        public Location(double latitude, double longitude)
        {
            // Longitude is passed first and latitude second. For example, a latitude of 51.5 is
            // passed as 51500000.
            _WGS84Pt = new wgs84Pt(longitude * 1000000, latitude * 1000000);
        }

        public double Latitude { get => _WGS84Pt.lat; set => _WGS84Pt.Y = value * 1000000; }
        public double Longitude { get => _WGS84Pt.lon; set => _WGS84Pt.X = value * 1000000; }

        /// <summary>
        /// These properties are write-only; only Latitude and Longitude read the position back.
        /// </summary>
        public wgs84Pt WGS84Pt { set { _WGS84Pt = value; } }
        public int MapTypeId { set { _MapTypeId = value; } }
        public float Zoom { set { _Zoom = value; } }
        public int LevelOfDetail { set { _LevelOfDetail = value; } }
    }
}
