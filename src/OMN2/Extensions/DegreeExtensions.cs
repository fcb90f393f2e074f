/*
 * Splits a decimal angle into degrees, minutes and seconds and formats it as decimal minutes,
 * keeping the sign apart.
 */
using System;
using System.Globalization;

namespace OMN2.Extensions
{
    public static class DegreeExtensions
    {
        /// <summary>
        /// Example: -51.5075 gives Negative, 51°, 30' and 27"; Minutes2F with 2 decimals rebuilds
        /// 30.45, printing -51°30.45'.
        /// </summary>
        public static DegreeMinuteSec decimalDegrees2degreeMinuteSec(this double aDegrees)
        {
            // Flooring the absolute value avoids Floor(-51.5) giving -52.
            double degrees = Math.Abs(aDegrees);
            double minutes = (degrees - Math.Floor(degrees)) * 60;
            return new DegreeMinuteSec
            {
                Negative = aDegrees < 0,
                Degrees = (int)Math.Floor(degrees),
                Minutes = (int)Math.Floor(minutes),
                Seconds = (minutes - Math.Floor(minutes)) * 60
            };
        }

        /// <summary>
        /// Degrees and decimal minutes with the given decimals, e.g. -51°30.5'.
        /// </summary>
        public static string Minutes2F(this DegreeMinuteSec aAngle, int aDecimals)
        {
            double minutes = aAngle.Minutes + aAngle.Seconds / 60;
            return (aAngle.Negative ? "-" : "") + aAngle.Degrees + "°" + minutes.ToString("F" + aDecimals, CultureInfo.InvariantCulture) + "'";
        }
    }
}
