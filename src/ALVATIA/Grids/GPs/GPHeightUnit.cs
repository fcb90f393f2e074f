/*
 * Lists the two height units: foot and metre.
 */
namespace ALVATIA.Grids.GPs
{
    public enum GPHeightUnit
    {
        Foot,
        Metre
    }
}
