using System.IO;

namespace OMN3.ViewModels
{
    public static class PathExtensions
    {
        /// <summary>
        /// The extension of the path's file, without the dot, in lower case: "gpx".
        /// </summary>
        public static string GetEndingExtension(this string aPath)
        {
            return Path.GetExtension(aPath).TrimStart('.').ToLowerInvariant();
        }

        /// <summary>
        /// The last name of the path, without an extension: the layer a folder or file stands for.
        /// </summary>
        public static string GetEndingFolder(this string aPath)
        {
            return Path.GetFileNameWithoutExtension(aPath.TrimEnd('/', '\\'));
        }
    }
}
