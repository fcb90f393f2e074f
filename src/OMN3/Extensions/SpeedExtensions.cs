namespace OMN3.Extensions
{
    public static class SpeedExtensions
    {
        /// <summary>
        /// A speed in metres a second as kilometres an hour, to one decimal place.
        /// </summary>
        public static double? ToKPH(this double? metresPerSecond)
        {
            return metresPerSecond.HasValue ? System.Math.Round(metresPerSecond.Value * 3.6, 1) : (double?)null;
        }
    }
}
