// Stand-in for Xamarin.Mac's AppKit.NSPrintInfo and NSPrinter, which are not served here: the
// printers are the folder the setting PrinterFolder names (the first printer) and its folders.
using System.IO;
using System.Linq;
using CoreGraphics;
using Xamarin.Essentials;

namespace AppKit
{
    public enum NSPrintingOrientation : ulong
    {
        Portrait,
        Landscape
    }

    public class NSPrintInfo
    {
        public static NSPrintInfo SharedPrintInfo { get; set; } = new NSPrintInfo();

        public NSPrintingOrientation Orientation { get; set; }

        /// <summary>
        /// The paper's size in points: A4.
        /// </summary>
        public CGSize PaperSize { get; set; } = new CGSize(595, 842);

        public NSPrinter Printer { get; set; }
    }

    public class NSPrinter
    {
        private NSPrinter(string name)
        {
            Name = name;
        }

        public string Name { get; }

        internal static string Folder => Preferences.Get("PrinterFolder", "");

        /// <summary>
        /// The printer folder's name, then the names of its folders; none without the setting.
        /// </summary>
        public static string[] PrinterNames => Folder.Length == 0 ? new string[0]
            : new[] { Path.GetFileName(Path.GetFullPath(Folder).TrimEnd(Path.DirectorySeparatorChar)) }
                .Concat(Directory.Exists(Folder) ? Directory.GetDirectories(Folder).Select(Path.GetFileName).OrderBy(n => n) : Enumerable.Empty<string>()).ToArray();

        public static NSPrinter PrinterWithName(string name)
        {
            return PrinterNames.Contains(name) ? new NSPrinter(name) : null;
        }

        /// <summary>
        /// The folder the printer writes its pages to.
        /// </summary>
        internal string PageFolder => Name == PrinterNames.FirstOrDefault() ? Folder : Path.Combine(Folder, Name);
    }
}
