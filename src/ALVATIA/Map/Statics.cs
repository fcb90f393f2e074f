using System;

namespace ALVATIA.Map
{
    public static class Statics
    {
        public static class Utils_Doubles
        {
            private const decimal MetresPerFoot = 0.3048m;

            /// <summary>
            /// Metres as feet, rounded to aDecimals places and padded to at least aDigits figures.
            /// </summary>
            public static string FormatToImperial(decimal aMetres, int aDecimals, int aDigits)
            {
                decimal feet = Math.Round(aMetres / MetresPerFoot, aDecimals);
                return feet.ToString(new string('0', Math.Max(aDigits, 1)) + (aDecimals > 0 ? "." + new string('0', aDecimals) : ""));
            }
        }

        public static class PolyData
        {
            public static class DefLine
            {
                /// <summary>
                /// The default line colour, opaque orange, as ARGB.
                /// </summary>
                public static uint Colour { get; } = 0xFFFFA500;
            }
        }
    }
}
