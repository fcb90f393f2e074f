using System.IO;

namespace OMN3.ViewModels
{
    public static class OMapExtensions
    {
        /// <summary>
        /// The map of the folder aFileName names under the map root, not yet read; null, with the
        /// reason in aError, when there is no such folder.
        /// </summary>
        public static OMap LoadOMap(this string aFileName, out string aError)
        {
            if (!Directory.Exists(Path.Combine(Settings.ValidateMapRoot, aFileName)))
            {
                aError = $"No map data at {aFileName}";
                return null;
            }

            aError = null;
            return new OMap();
        }
    }
}
