using System.Collections.Generic;
using TelreTra.Interfaces;

namespace ALVATIA.Models
{
    public static class MelvatraStyleManager
    {
        /// <summary>
        /// Keyed by style name; the observable collections hold the same styles for binding.
        /// </summary>
        public static Dictionary<string, LineStyle> LineStyles;
        public static System.Collections.ObjectModel.ObservableCollection<LineStyle> LineStylesObs;
        public static Dictionary<string, WpStyle> WpStyles;
        public static System.Collections.ObjectModel.ObservableCollection<WpStyle> WpStylesObs;

        static MelvatraStyleManager() { }

        /// <summary>
        /// Empties the shared style tables.
        /// </summary>
        public static void Clear()
        {

        }


        /// <summary>
        /// Brings the default styles into line with the current rules.
        /// </summary>
        private static void MakeDefaultsComply()
        {
        }
    }
}
