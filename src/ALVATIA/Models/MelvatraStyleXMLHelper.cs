/*
 * Writes a style name into a GPX extensions object, creating that object when the caller's is
 * null; ref lets the caller's variable receive it.
 */
namespace ALVATIA.Models
{
    public static class MelvatraStyleXMLHelper
    {
        public static void SetStyleExtensionWp(ref ALVATIA.Map.extensions extensions, string aWpStyle)
        {
            if (extensions == null)
                extensions = new ALVATIA.Map.extensions();
            // Replaces any earlier point style.
            extensions.WptStyle = new ALVATIA.Map.extensionsWptStyle { Value = aWpStyle };
        }

        public static void SetStyleExtensionLine(ref ALVATIA.Map.extensions extensions, string aLineStyle)
        {
            if (extensions == null)
                extensions = new ALVATIA.Map.extensions();
            extensions.LineStyle = aLineStyle;
        }
    }
}
