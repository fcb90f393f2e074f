using System.Threading.Tasks;
using ALVATIA.Grids.Height;
using OMN3.Map;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// Heights above the datum at WGS84 positions.
    /// </summary>
    public static class GpsManager
    {
        /// <summary>
        /// The position, longitude as X and latitude as Y, with its height; null where no height is
        /// known.
        /// </summary>
        public static async Task<GpDatumValue> GetGpDatumAsync(double x, double y)
        {
            var height = await HeightsAccesor.GetHeights(new wgs84Pt(x * 1000000, y * 1000000));
            return height == null ? null : new GpDatumValue { point = (x, y), value = height.Value };
        }
    }

    public class GpDatumValue
    {
        public (double X, double Y) point;
        public double value;
    }
}
