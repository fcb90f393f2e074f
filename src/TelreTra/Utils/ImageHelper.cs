using AppKit;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace TelreTra.Utils
{
    /// <summary>
    /// Turns SkiaSharp bitmaps into images the macOS menus and views show.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// The bitmap scaled to the size, as a PNG image; null when there is no bitmap.
        /// </summary>
        public static NSImage ImageFromSkBitmap(SKBitmap aBitmap, CGSize aSize)
        {
            if (aBitmap == null)
                return null;

            using (var scaled = aBitmap.Resize(new SKImageInfo((int)aSize.Width, (int)aSize.Height), SKFilterQuality.High))
            using (var image = SKImage.FromBitmap(scaled))
            using (var png = image.Encode(SKEncodedImageFormat.Png, 100))
                return new NSImage(NSData.FromArray(png.ToArray())) { Size = aSize };
        }
    }
}
