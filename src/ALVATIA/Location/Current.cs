using ALVATIA.Grids.GPs;

namespace ALVATIA.Location
{
    /// <summary>
    /// Where the user is: the last position the GPS gave, and its country.
    /// </summary>
    public static class Current
    {
        public static string Country { get; set; }

        public static GPGrid_WGS84 Location { get; set; }
    }
}
