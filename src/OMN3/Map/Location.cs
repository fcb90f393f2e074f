namespace OMN3.Map
{
    /// <summary>
    /// Map position with map type, zoom and level of detail.
    /// </summary>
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

        /// <summary>
        /// Zoom and level of detail are not parameters of this overload.
        /// </summary>
        public Location(wgs84Pt wgs84Pt, int mapTypeId)
        {
        }
        /// <summary>
        /// Properties are write-only; no member here reads the fields back.
        /// </summary>
        public wgs84Pt WGS84Pt { set { _WGS84Pt = value; } }
        public int MapTypeId { set { _MapTypeId = value; } }
        public float Zoom { set { _Zoom = value; } }
        public int LevelOfDetail { set { _LevelOfDetail = value; } }
    }
}
