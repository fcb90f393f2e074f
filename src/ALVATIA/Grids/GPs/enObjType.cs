namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// Object type ids written to streams.
    /// </summary>
    public enum enObjType
    {
        objectGP = 1,
        objectGDS = 2,
        objectGB = 3,
        objectGPGeodesicCG = 4,
        objectGPGeodesicCP = 5,
        objectGPOSGBCG = 6,
        objectGPOSGBCP = 7,
        objectGPUTMCG = 8,
        objectGPUTMCP = 9
    }
}
