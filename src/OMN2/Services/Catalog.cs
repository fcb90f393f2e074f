using System.IO;
using Xamarin.Essentials;

namespace OMN2.Services
{
    /// <summary>
    /// Where the catalogue of places is kept.
    /// </summary>
    public class Catalog
    {
        public static Catalog Instance { get; } = new Catalog();

        /// <summary>
        /// The catalogue's database file, in the app's data folder.
        /// </summary>
        public string database => Path.Combine(FileSystem.AppDataDirectory, "catalog.db3");
    }
}
