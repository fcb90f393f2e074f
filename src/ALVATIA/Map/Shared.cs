using System.Collections.Generic;
using System.Linq;
using ALVATIA.Models;
using ALVATIA.Shared;

namespace ALVATIA.Map
{
    /// <summary>
    /// The map's mode, the style libraries and the style settings that routes use.
    /// </summary>
    public static class Shared
    {
        public static MapModeEnum MapMode { get; set; } = MapModeEnum.Browse;

        public static WpStyleLibraryItems WpStyleLibrary { get; } = new WpStyleLibraryItems();

        public static LineLibraryItems LineLibrary { get; } = new LineLibraryItems();

        public static StyleSettings iSettings { get; } = new StyleSettings();

        public class WpStyleLibraryItems
        {
            /// <summary>
            /// The waypoint style of that name, or the default style when there is none.
            /// </summary>
            public WpStyle GetWpStyle(string aName)
            {
                return aName != null && MelvatraStyleManager.WpStyles.TryGetValue(aName, out var style)
                    ? style
                    : MelvatraStyleManager.WpStyles[MelvatraStyleManager.DefaultWpStyleName];
            }
        }

        public class LineLibraryItems
        {
            public LineStyle GetLineStyle(string aName)
            {
                return aName != null && MelvatraStyleManager.LineStyles.TryGetValue(aName, out var style) ? style : null;
            }

            /// <summary>
            /// The line style that goes with a waypoint style: the one of the same name, else the default.
            /// </summary>
            public string WpPointStyleMatrix(string aWpStyleName)
            {
                return aWpStyleName != null && MelvatraStyleManager.LineStyles.ContainsKey(aWpStyleName)
                    ? aWpStyleName
                    : MelvatraStyleManager.DefaultLineStyleName;
            }

            public List<LineStyle> GetAvailableRouteLineStyleItems(Route aRoute)
            {
                return MelvatraStyleManager.LineStylesObs.ToList();
            }
        }

        public class StyleSettings
        {
            /// <summary>
            /// A new waypoint style on a route point also sets the line style that goes with it.
            /// </summary>
            public bool WpStyleChangeUpdatesLineStyle { get; set; } = true;

            /// <summary>
            /// A route's most common style is read from its lines rather than its points.
            /// </summary>
            public bool CopyWpStyleBoth { get; set; }
        }
    }
}
