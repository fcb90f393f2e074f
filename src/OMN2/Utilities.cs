namespace OMN2
{
    public static class Utilities
    {
        public static string FormatValue(double aValue, string aFormat)
        {
            return aValue.ToString(aFormat).Trim();
        }

        /// <summary>
        /// Formats an area with the given composite format, e.g. "{0:0.00} NM2".
        /// </summary>
        public static string AreaFormat(this string aFormat, double? aArea)
        {
            return string.Format(aFormat, aArea);
        }
    }
}
