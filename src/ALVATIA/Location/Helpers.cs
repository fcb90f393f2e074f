using ALVATIA.Grids.GPs;

namespace ALVATIA.Location
{
    public static class Helpers
    {
        /// <summary>
        /// A copy of the current position; the origin when there has been no fix yet.
        /// </summary>
        public static GPGrid_WGS84 GetLocation()
        {
            var location = Current.Location;
            return new GPGrid_WGS84
            {
                Latitude = location?.Latitude ?? 0,
                Longitude = location?.Longitude ?? 0,
                Height = location?.Height ?? 0
            };
        }
    }
}
