using OMN2.Search;
using OMN2.View;
using OMN3.Resources;
using Xamarin.Forms;
using OMN3.UI;

namespace OMN3.Utils
{
    /// <summary>
    /// The main view and what its pages share.
    /// </summary>
    public static class ViewUtils
    {
        public static Main main { get; } = new Main();

        public static string FindTitle => AppResources.FindTitle;

        /// <summary>
        /// The position the UTM grid reference page read last.
        /// </summary>
        public static Measurement UTMSearch { get; set; }

        /// <summary>
        /// The pictures of a grid square at each precision.
        /// </summary>
        public static ImageSource m1 { get; } = ImageSource.FromFile("m1.png");
        public static ImageSource m10 { get; } = ImageSource.FromFile("m10.png");
        public static ImageSource m100 { get; } = ImageSource.FromFile("m100.png");
        public static ImageSource m1000 { get; } = ImageSource.FromFile("m1000.png");
        public static ImageSource m10000 { get; } = ImageSource.FromFile("m10000.png");
        public static ImageSource m100000 { get; } = ImageSource.FromFile("m100000.png");

        /// <summary>
        /// The UTM zone references are read in, with its hemisphere or without.
        /// </summary>
        public static string GetUTMZone(bool aWithHemisphere)
        {
            var zone = main.MGR100kID ?? "";
            return aWithHemisphere ? zone : zone.TrimEnd('N', 'S');
        }

        /// <summary>
        /// The setting the colour picker was last opened for, e.g. "Selected" or "Edit".
        /// </summary>
        public static string colorLaunch;

        /// <summary>
        /// Set while a page has the colour picker open.
        /// </summary>
        public static bool IsColorPickerLaunch;

        public static Symbol DrawingSymbolColor;

        public static Symbol DrawingSymbolBackgroundColor;
    }
}
