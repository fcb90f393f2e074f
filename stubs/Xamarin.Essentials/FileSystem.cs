// Stand-in for Xamarin.Essentials.FileSystem, whose netstandard build throws on this OS: the app's
// data and cache folders of a Mac, under $HOME/Library.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        private static string Library => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library");

        public static string AppDataDirectory => Created(Path.Combine(Library, "Application Support", "OMN3"));

        public static string CacheDirectory => Created(Path.Combine(Library, "Caches", "OMN3"));

        /// <summary>
        /// The folder, made when it can be; one that can't be written to stays as it is.
        /// </summary>
        private static string Created(string aFolder)
        {
            try
            {
                Directory.CreateDirectory(aFolder);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return aFolder;
        }
    }
}
