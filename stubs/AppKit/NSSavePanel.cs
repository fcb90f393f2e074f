// Stand-in for Xamarin.Mac's AppKit file dialogs (NSSavePanel, NSOpenPanel), which are not served
// here: running one prints its title, and the next input line is the path the person chooses, an
// empty line cancelling.
using Foundation;
using Xamarin.Forms.Platform.MacOS;

namespace AppKit
{
    public class NSSavePanel : NSObject
    {
        public static NSSavePanel SavePanel => new NSSavePanel();

        public string Title { get; set; }

        public string[] AllowedFileTypes { get; set; }

        public string NameFieldStringValue { get; set; }

        public NSUrl Url { get; private set; }

        /// <summary>
        /// 1 when a path is chosen, 0 when the dialog is cancelled.
        /// </summary>
        public nint RunModal()
        {
            var types = AllowedFileTypes == null ? "" : " (" + string.Join(", ", AllowedFileTypes) + ")";
            var path = StandInHost.Ask("file", (Title ?? GetType().Name) + types, NameFieldStringValue);
            Url = string.IsNullOrWhiteSpace(path) ? null : new NSUrl(path.Trim());
            return Url == null ? 0 : 1;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();

        public bool CanChooseFiles { get; set; }

        public bool CanChooseDirectories { get; set; }

        public bool AllowsMultipleSelection { get; set; }
    }
}
