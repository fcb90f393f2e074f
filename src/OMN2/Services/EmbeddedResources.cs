using System.IO;

namespace OMN2.Services
{
    /// <summary>
    /// The files built into the program.
    /// </summary>
    public class EmbeddedResources
    {
        public static EmbeddedResources Instance { get; } = new EmbeddedResources();

        /// <summary>
        /// The gazetteer's places as text, null when the program holds none.
        /// </summary>
        public Stream GetGazetteerTextStream()
        {
            return typeof(EmbeddedResources).Assembly.GetManifestResourceStream("OMN3.Resources.gazetteer.csv");
        }
    }
}
