/*
 * Holds one constant, UnknownHeightValue, set to -9999.9.
 */
namespace ALVATIA.Grids.Height
{
    public static class HeightConsts
    {
        public const double UnknownHeightValue = -9999.9;
    }
}
