/*
 * Names the datums and grids a grid point can report, plus None.
 */
namespace ALVATIA.Grids.GPs
{
    public enum GPDatum
    {
        None,
        nWGS84,
        nWGS72,
        nETRS89,
        nOSGB36,
        nOSGB36LatLon,
        nNatGridUK,
        nOSI65,
        nTM75,
        nWGS84_Utm3N
    }
}
