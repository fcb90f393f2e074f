using System;

namespace TelreTra.ExtensionMethods
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads hexadecimal text such as "FF00A5FF" as a 32-bit value.
        /// </summary>
        public static int HexStringToInt32(this string aHex)
        {
            return Convert.ToInt32(aHex.Trim().TrimStart('#'), 16);
        }
    }
}
