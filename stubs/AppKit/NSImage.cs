// Stand-in for Xamarin.Mac's AppKit.NSImage, which is not served here: an image kept as the
// encoded bytes it was made from, with the size it is drawn at.
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSImage
    {
        public NSImage(NSData data)
        {
            Data = data;
        }

        /// <summary>
        /// The encoded image (PNG, JPEG...) the image was made from.
        /// </summary>
        public NSData Data { get; }

        public CGSize Size { get; set; }
    }
}
