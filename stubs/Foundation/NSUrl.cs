// Stand-in for Xamarin.Mac's Foundation.NSUrl, which is not served here: a file URL and its path.
namespace Foundation
{
    public class NSUrl : NSObject
    {
        public NSUrl(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
