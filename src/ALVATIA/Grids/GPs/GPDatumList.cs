/*
 * Gives six GPDatum members a second name, enX for nX, each constant equal to the member it
 * renames.
 */
namespace ALVATIA.Grids.GPs
{
    public static class GPDatumList
    {
        public const GPDatum enOSGB36 = GPDatum.nOSGB36;
        public const GPDatum enOSGB36LatLon = GPDatum.nOSGB36LatLon;
        public const GPDatum enNatGridUK = GPDatum.nNatGridUK;
        public const GPDatum enOSI65 = GPDatum.nOSI65;
        public const GPDatum enTM75 = GPDatum.nTM75;
        public const GPDatum enWGS84_Utm3N = GPDatum.nWGS84_Utm3N;
    }
}
