using System.Text;

namespace TelreTra
{
    public static class ObjectExtensions
    {
        public static bool isNull(this object aObject)
        {
            return aObject == null;
        }

        /// <summary>
        /// The text as ASCII bytes; characters outside ASCII become '?'.
        /// </summary>
        public static byte[] ToAsciiByteArray(this string aText)
        {
            return Encoding.ASCII.GetBytes(aText);
        }
    }
}
