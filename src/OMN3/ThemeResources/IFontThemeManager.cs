namespace OMN3.ThemeResources
{
    /// <summary>
    /// Where the fonts the themes name are found: their folder and the ending of their file names.
    /// </summary>
    public interface IFontThemeManager
    {
        string NeutralFontsFolder { get; set; }
        string NeutralFontsExtension { get; set; }
    }
}
