/*
 * Holds the fixed colours for the icon library's grid items, root, folders and icons, and a helper
 * that tells whether one colour differs from another.
 */
using Xamarin.Forms;

namespace OMN3.Services
{
    /// <summary>
    /// The icon library's default colours for the root, folders, active folders and icons.
    /// </summary>
    public static class DefaultStyles
    {
        public static readonly Color gridItemBG = Color.White;
        public static readonly Color rootFGIconColor = Color.FromHex("#404040");
        public static readonly Color rootActiveIconColor = Color.FromHex("#1E90FF");
        public static readonly Color folderFGIconColor = Color.FromHex("#F5A623");
        public static readonly Color folderBGIconColor = Color.FromHex("#FFF4E0");
        public static readonly Color activeIconColor = Color.FromHex("#1E90FF");
        public static readonly Color iconFGColor = Color.Black;
        public static readonly Color iconBGColor = Color.FromHex("#F0F0F0");

        /// <summary>
        /// Compares by Color's value equality. For example, Color.Black against iconFGColor gives
        /// false, and Color.White against iconFGColor gives true.
        /// </summary>
        public static bool IsDifferentValue(this Color aColor, Color aOther)
        {
            return aColor != aOther;
        }
    }
}
