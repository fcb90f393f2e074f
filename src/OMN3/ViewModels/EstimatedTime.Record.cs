using System;
using System.Globalization;
using OMN2Core.GPX.GPX11;
using TelreTra.DataObject;

namespace OMN3.ViewModels
{
    /// <summary>
    /// A walking-time profile; written out by ToString as "Id:Name:Speed:Ascent:Descent:Unit" and
    /// read back by the string constructor.
    /// </summary>
    public partial class EstimatedTime : BaseViewModel
    {
        /// <summary>
        /// The local table the profiles are kept in.
        /// </summary>
        public const string LocalTableName = nameof(EstimatedTime);

        /// <summary>
        /// The profile times are estimated with.
        /// </summary>
        public static EstimatedTime Selected { get; set; }

        public EstimatedTime()
        {
        }

        public EstimatedTime(string aValue)
        {
            var parts = aValue.Split(':');
            Id = parts[0];
            Name = parts.Length > 1 ? parts[1] : "";
            Speed = parts.Length > 2 ? double.Parse(parts[2], CultureInfo.InvariantCulture) : 0;
            Ascent = parts.Length > 3 ? double.Parse(parts[3], CultureInfo.InvariantCulture) : 0;
            Descent = parts.Length > 4 ? double.Parse(parts[4], CultureInfo.InvariantCulture) : 0;
            Unit = parts.Length > 5 && System.Enum.TryParse(parts[5], out ProfileUnits unit) ? unit : ProfileUnits.Metric;
        }

        public EstimatedTime(EstimatedTimeDb aEstimatedTimeDb)
        {
            Id = aEstimatedTimeDb.Id;
            Name = aEstimatedTimeDb.Name;
            Speed = aEstimatedTimeDb.Speed;
            Ascent = aEstimatedTimeDb.Ascent;
            Descent = aEstimatedTimeDb.Descent;
        }

        /// <summary>
        /// The profiles kept with this one, in the ';'-separated form the default profiles use.
        /// </summary>
        public string EstimatedTimes { get; set; }

        public ProfileUnits Unit { get; set; }

        /// <summary>
        /// The time the profile gives for a way of aMetres that climbs aAscent and falls aDescent
        /// metres: the speed in km/h, mph or knots, the rates in metres or yards an hour.
        /// </summary>
        public TimeSpan Estimate(double aMetres, double aAscent, double aDescent)
        {
            double distanceUnit = Unit == ProfileUnits.Imperial ? 1609.344 : Unit == ProfileUnits.Nautical ? 1852 : 1000;
            double heightUnit = Unit == ProfileUnits.Imperial ? 0.9144 : 1;
            return TimeSpan.FromHours(Hours(aMetres / distanceUnit, Speed) + Hours(aAscent / heightUnit, Ascent) + Hours(aDescent / heightUnit, Descent));
        }

        private static double Hours(double aAmount, double aRate)
        {
            return aRate > 0 ? aAmount / aRate : 0;
        }

        public override string ToString()
        {
            return string.Join(":", Id, Name, Speed.ToString(CultureInfo.InvariantCulture),
                Ascent.ToString(CultureInfo.InvariantCulture), Descent.ToString(CultureInfo.InvariantCulture), Unit);
        }
    }
}
