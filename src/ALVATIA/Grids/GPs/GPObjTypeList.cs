namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// Object type ids of the GPGrid points, written to streams.
    /// </summary>
    public static class GPObjTypeList
    {
        public const int enGPGrid_OSGB = 101;
        public const int enGPGrid_OSGBLatLon = 102;
        public const int enGPGrid_NatGridUK = 103;
        public const int enGPGrid_OSI = 104;
        public const int enGPGrid_OSILatLon = 105;
        public const int enGPGrid_OSINatGrid = 106;
        public const int enGPGrid_WGS84 = 107;
        public const int enGPGrid_Lambert93 = 108;
    }
}
