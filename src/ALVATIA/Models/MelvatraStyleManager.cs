/*
 * Keeps the style library in memory. Each kind of style lives both in a dictionary keyed by name
 * and in an observable collection, and Add and Remove update the pair together. The static
 * constructor and Clear both end by putting back the Orange line style and the Default point
 * style, so those two exist after either call, though Remove can still take them out.
 */
using System.Collections.Generic;

namespace ALVATIA.Models
{
    public static class MelvatraStyleManager
    {
        public static Dictionary<string, LineStyle> LineStyles;
        public static System.Collections.ObjectModel.ObservableCollection<LineStyle> LineStylesObs;
        public static Dictionary<string, WpStyle> WpStyles;
        public static System.Collections.ObjectModel.ObservableCollection<WpStyle> WpStylesObs;

        /// <summary>
        /// The line style of points and lines that have none of their own.
        /// </summary>
        public const string DefaultLineStyleName = "Orange";

        public const string DefaultWpStyleName = "Default";

        static MelvatraStyleManager()
        {
            LineStyles = new Dictionary<string, LineStyle>();
            LineStylesObs = new System.Collections.ObjectModel.ObservableCollection<LineStyle>();
            WpStyles = new Dictionary<string, WpStyle>();
            WpStylesObs = new System.Collections.ObjectModel.ObservableCollection<WpStyle>();
            // The collections must exist before this call, since it writes into them.
            MakeDefaultsComply();
        }

        public static void Clear()
        {
            LineStyles.Clear();
            LineStylesObs.Clear();
            WpStyles.Clear();
            WpStylesObs.Clear();
            MakeDefaultsComply();
        }

        /// <summary>
        /// Puts the style into the library under its name.
        /// </summary>
        public static void Add(LineStyle aStyle)
        {
            // The indexer replaces an entry of the same name instead of throwing, while a null
            // name throws ArgumentNullException.
            LineStyles[aStyle.Name] = aStyle;
            LineStylesObs.Add(aStyle);
        }

        public static void Add(WpStyle aStyle)
        {
            WpStyles[aStyle.Name] = aStyle;
            WpStylesObs.Add(aStyle);
        }

        public static void Remove(LineStyle aStyle)
        {
            LineStyles.Remove(aStyle.Name);
            // The collection removes by reference, since LineStyle does not override Equals.
            LineStylesObs.Remove(aStyle);
        }

        public static void Remove(WpStyle aStyle)
        {
            WpStyles.Remove(aStyle.Name);
            WpStylesObs.Remove(aStyle);
        }

        private static void MakeDefaultsComply()
        {
            // The check is by name only, so a style already named Orange is kept in place of the
            // built-in one.
            if (!LineStyles.ContainsKey(DefaultLineStyleName))
            {
                var orange = new LineStyle(DefaultLineStyleName) { LineAlpha = 255, LineRed = 255, LineGreen = 165, LineWidth = 3 };
                LineStyles[orange.Name] = orange;
                LineStylesObs.Add(orange);
            }
            if (!WpStyles.ContainsKey(DefaultWpStyleName))
            {
                var wpStyle = new WpStyle(DefaultWpStyleName) { ShowIcon = true, ShowName = true, Font = "Helvetica", FontSize = 12, Size = 1, TextAlpha = 255 };
                WpStyles[wpStyle.Name] = wpStyle;
                WpStylesObs.Add(wpStyle);
            }
        }
    }
}
