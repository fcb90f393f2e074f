/*
 * Holds the folder and file ending of theme fonts as settable properties; both stay null until
 * assigned.
 */
namespace OMN3.ThemeResources
{
    public class FontThemeManager : IFontThemeManager
    {
        public string NeutralFontsFolder { get; set; }
        public string NeutralFontsExtension { get; set; }
    }
}
