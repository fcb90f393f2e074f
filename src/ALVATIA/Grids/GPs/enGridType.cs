/*
 * Lists the grid kinds a point gives as iGridType and GPElement stores.
 */
namespace ALVATIA.Grids.GPs
{
    public enum enGridType
    {
        geodesic,
        UTM,
        enOSGB36,
        en_LatLongOSGB36,
        enNatGridUK,
        enOSI65,
        en_LatLongOSI65,
        enTM75,
        enLambert93
    }
}
