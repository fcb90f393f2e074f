// Stand-in for Xamarin.Mac's Foundation.NSFileManager, which is not served here: the names the
// Finder shows for paths.
using System.IO;

namespace Foundation
{
    public class NSFileManager : NSObject
    {
        public static NSFileManager DefaultManager { get; } = new NSFileManager();

        /// <summary>
        /// The name the Finder shows for the path: its last part.
        /// </summary>
        public string DisplayName(string path)
        {
            return Path.GetFileName(path.TrimEnd('/'));
        }
    }
}
