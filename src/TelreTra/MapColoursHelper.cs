using System.Globalization;
using ALVATIA.Models;

namespace TelreTra
{
    public static class MapColoursHelper
    {
        /// <summary>
        /// The line style of that name, else an unnamed style of the colour the text gives in
        /// hexadecimal ARGB (e.g. "FF0000FF" or "#FF0000FF"), else the default style.
        /// </summary>
        public static LineStyle FromString(string aStyle)
        {
            var style = ALVATIA.Map.Shared.LineLibrary.GetLineStyle(aStyle);
            if (style != null)
                return style;
            if (aStyle != null && uint.TryParse(aStyle.Trim().TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint argb))
                return LineStyle.FromARGB(unchecked((int)argb));
            return MelvatraStyleManager.LineStyles[MelvatraStyleManager.DefaultLineStyleName];
        }
    }
}
