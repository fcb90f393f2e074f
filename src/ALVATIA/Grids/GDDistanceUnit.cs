/*
 * Lists six distance units, with nautical miles in two forms.
 */
namespace ALVATIA.Grids
{
    public enum GDDistanceUnit
    {
        Feet,
        Metres,
        NauticalMiles,
        NauticalMilesDecimal,
        Miles,
        Kilometres
    }
}
