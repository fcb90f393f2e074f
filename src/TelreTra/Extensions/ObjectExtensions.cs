/*
 * Extension helpers: a null test on any object, and ordinal case-ignoring string equality, which
 * is true when both strings are null.
 */
using System;

namespace TelreTra.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object value) => value == null;

        public static bool EqualsIgnoringCase(this string value, string other) =>
            string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }
}
