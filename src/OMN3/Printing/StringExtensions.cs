using System;

namespace OMN3.Printing
{
    public static class StringExtensions
    {
        /// <summary>
        /// The enum value of that name.
        /// </summary>
        public static T ToEnum<T>(this string value) where T : struct
        {
            return Enum.Parse<T>(value);
        }
    }
}
