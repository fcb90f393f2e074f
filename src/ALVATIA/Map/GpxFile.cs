using ALVATIA.Models;

namespace ALVATIA.Map
{
    /// <summary>
    /// Style references inside a GPX file, written "#" followed by the style's name.
    /// </summary>
    public class GpxFile
    {
        public static GpxFile Default { get; } = new GpxFile();

        public LineStyle getLineStyle(string aReference)
        {
            return Shared.LineLibrary.GetLineStyle(aReference?.TrimStart('#'));
        }
    }
}
