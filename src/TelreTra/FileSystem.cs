using System.IO;

namespace TelreTra
{
    public static class FileSystem
    {
        /// <summary>
        /// The name a GPX file's database is known by: the file name without folder and extension.
        /// </summary>
        public static string createNamefromXml(string aFileName)
        {
            return Path.GetFileNameWithoutExtension(aFileName ?? "");
        }
    }
}
