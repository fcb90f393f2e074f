// Stand-in for Xamarin.Mac's AppKit.NSPrintOperation and NSImageView, which are not served here:
// printing an image view writes its image to a PNG file in the printer's folder (NSPrinter) and
// prints the file's path.
using System;
using System.IO;
using CoreGraphics;
using SkiaSharp;

namespace AppKit
{
    public class NSImageView : NSView
    {
        public NSImageView(CGRect frameRect) : base(frameRect)
        {
        }

        public NSImage Image { get; set; }
    }

    public class NSPrintOperation
    {
        private readonly NSView _view;
        private readonly NSPrintInfo _printInfo;

        private NSPrintOperation(NSView view, NSPrintInfo printInfo)
        {
            _view = view;
            _printInfo = printInfo;
        }

        public static NSPrintOperation FromView(NSView view, NSPrintInfo printInfo)
        {
            return new NSPrintOperation(view, printInfo);
        }

        public bool ShowsPrintPanel { get; set; } = true;

        public string JobTitle { get; set; }

        /// <summary>
        /// Prints the page on the print info's printer, else the first; false when there is no
        /// printer or nothing to print.
        /// </summary>
        public bool RunOperation()
        {
            var printer = _printInfo.Printer ?? NSPrinter.PrinterWithName(NSPrinter.PrinterNames.Length > 0 ? NSPrinter.PrinterNames[0] : "");
            var data = (_view as NSImageView)?.Image?.Data?.ToArray();
            if (printer == null || data == null)
            {
                Console.WriteLine("print: no printer or no image");
                return false;
            }

            using (var image = SKBitmap.Decode(data))
            {
                if (image == null)
                    return false;
                var folder = Directory.CreateDirectory(printer.PageFolder).FullName;
                var name = JobTitle ?? "page";
                var path = Path.Combine(folder, name + ".png");
                for (int n = 2; File.Exists(path); n++)
                    path = Path.Combine(folder, $"{name}-{n}.png");
                using (var file = File.Create(path))
                    image.Encode(file, SKEncodedImageFormat.Png, 100);
                Console.WriteLine($"printed on {printer.Name} ({_printInfo.Orientation}, {image.Width}x{image.Height}): {path}");
            }
            return true;
        }
    }
}
