using System.Collections.Generic;

namespace OMN3.Common
{
    /// <summary>
    /// Values the pages share.
    /// </summary>
    public static partial class Common
    {
        /// <summary>
        /// The text of a record field that holds nothing.
        /// </summary>
        public const string RecordNone = "None";

        /// <summary>
        /// The gear factors that can be applied; the first stands for none.
        /// </summary>
        public static List<LANUD> GearFactors { get; } = new List<LANUD> { new LANUD(RecordNone) };

        /// <summary>
        /// The maps a print can be made of.
        /// </summary>
        public enum MapType
        {
            Google
        }

        public const string OMNYellowColor = "#FFCC00";
    }
}
