using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using OMN3.Util;

namespace OMN2
{
    /// <summary>
    /// The units the map and its statistics are shown in, as the settings name them: heights in
    /// metres or feet, distances in metres and kilometres, feet and miles, or nautical miles.
    /// </summary>
    public class MapPage
    {
        private const double FeetPerMetre = 1 / 0.3048;
        private const double MetresPerMile = 1609.344;

        public static MapPage Instance { get; } = new MapPage();

        public bool metricOption => StaticSettings.HeightUnit == GPHeightUnit.Metre;

        /// <summary>
        /// Multiplies a height in metres into the display unit.
        /// </summary>
        public double heightDisplayScalar => metricOption ? 1 : FeetPerMetre;

        /// <summary>
        /// A height in metres as text in the display unit; "-" when there is none.
        /// </summary>
        public string heightDisplayFormat(double? aHeight)
        {
            if (aHeight == null)
                return "-";
            return $"{Utilities.FormatValue(aHeight.Value * heightDisplayScalar, "#,##0")} {(metricOption ? "m" : "ft")}";
        }

        /// <summary>
        /// A distance in metres as text in the distance unit: metres or kilometres, feet or miles,
        /// nautical miles; "-" when there is none.
        /// </summary>
        public string distanceDisplayFormat(double? aDistance)
        {
            if (aDistance.GetValueOrDefault() == 0)
                return "-";
            double metres = aDistance.Value;
            if (StaticSettings.DistanceUnit is GDDistanceUnit.NauticalMiles or GDDistanceUnit.NauticalMilesDecimal)
                return $"{Utilities.FormatValue(metres / 1852, "#,##0.00")} NM";
            if (StaticSettings.DistanceUnit is not (GDDistanceUnit.Miles or GDDistanceUnit.Feet))
                return metres < 1000 ? $"{Utilities.FormatValue(metres, "#,##0")} m" : $"{Utilities.FormatValue(metres / 1000, "#,##0.00")} km";
            return metres < MetresPerMile / 10
                ? $"{Utilities.FormatValue(metres * FeetPerMetre, "#,##0")} ft"
                : $"{Utilities.FormatValue(metres / MetresPerMile, "#,##0.00")} mi";
        }
    }
}
