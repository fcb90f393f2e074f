/*
 * Holds the statistics of a line of waypoints: distance, heights, ascent and descent, bearing,
 * area and times. SetStatsFromPoints fills them from one list of points, and SetStatsFromParts
 * adds up the stored values of other Statistics objects. Each value sits in a nullable field,
 * where null means not set, and is written through a setter that raises a change notification for
 * its matching Formatted property. The Formatted getters turn the fields into text using the
 * display settings on MapPage.Instance. All notifications pass through the OnPropertyChanged
 * override, which drops them while _designMetricsSuppressCount is non-zero.
 */
using OMN2;
using TelreTra.Utils;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;

namespace OMN2Core.GPX.GPX11
{
    /// <summary>
    /// Base class for items with statistics; derived classes supply CalculateStats, which is
    /// expected to fill the fields through the methods below.
    /// </summary>
    public abstract class Statistics : BaseViewModel
    {
        /// <summary>
        /// Public backing fields, read directly by SetStatsFromParts on other instances; null means
        /// the value was never set, and several Formatted getters then show "-".
        /// </summary>
        [XmlIgnore]
        public double? _distance, _totalDistance, _hiddenDistance, _totalHiddenDistance, _bearing;
        [XmlIgnore]
        public double? _minHeight, _maxHeight, _cumulativeMinHeight, _cumulativeMaxHeight;
        [XmlIgnore]
        public double? _ascent, _descent, _totalAscent, _totalDescent;

        [XmlIgnore]
        public double? _area;

        private bool isReversed;

        /// <summary>
        /// Custom formats for the bearing and the area text; the defaults apply while they are null.
        /// </summary>
        protected string bearingFormat, areaFormat;

        /// <summary>
        /// While non-zero, change notifications are held back.
        /// </summary>
        protected int _designMetricsSuppressCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StatsReset()
        {
            // Only the statistic fields are cleared; isReversed and the two format strings keep
            // their values, and no change notification is raised here.
            _distance = _totalDistance = _hiddenDistance = _totalHiddenDistance = _bearing = null;
            _minHeight = _maxHeight = _cumulativeMinHeight = _cumulativeMaxHeight = null;
            _ascent = _descent = _totalAscent = _totalDescent = _area = null;
            _estimatedTime = _totalEstimatedTime = null;
        }

        /// <summary>
        /// Sets the statistics of a line through the points in order: its length, the heights it
        /// climbs and falls through, its lowest and highest point, its bearing from first to last
        /// point and the time between first and last point, whichever way round the line runs. Only
        /// points with a height count for heights.
        /// </summary>
        protected void SetStatsFromPoints(IList<ALVATIA.Map.Waypoint> aPoints)
        {
            // Resetting first means any value not set below, such as MinHeight when no point has a
            // height or Bearing for a single point, ends up null instead of keeping an earlier
            // result.
            StatsReset();
            if (aPoints == null || aPoints.Count == 0)
                return;

            double distance = 0, ascent = 0, descent = 0;
            double? minHeight = null, maxHeight = null, lastHeight = null;
            for (int i = 0; i < aPoints.Count; i++)
            {
                var point = aPoints[i];
                // Distance is summed over neighbouring pairs, so the first point adds nothing;
                // each pair adds the GetDistance3D of a GD built from the two points as WGS84
                // positions.
                if (i > 0)
                    distance += new GD(new GP(GPDatum.nWGS84, aPoints[i - 1].lon, aPoints[i - 1].lat), new GP(GPDatum.nWGS84, point.lon, point.lat)).GetDistance3D;
                // A point without height still counts toward distance, but lastHeight keeps the
                // previous height, so a climb is measured across the gap: heights 100, none, 130
                // give ascent 30.
                if (!point.eleSpecified)
                    continue;
                double height = (double)point.ele;
                if (lastHeight.HasValue)
                {
                    // Equal heights fall to the descent branch and add 0. For example, heights
                    // 100, 120, 110 give ascent 20 and descent 10.
                    if (height > lastHeight) ascent += height - lastHeight.Value;
                    else descent += lastHeight.Value - height;
                }
                lastHeight = height;
                // The ?? seeds min and max with the first height found, so they stay null only if
                // no point has a height.
                minHeight = Math.Min(minHeight ?? height, height);
                maxHeight = Math.Max(maxHeight ?? height, height);
            }

            // These are set even when zero; AscentFormatted and DescentFormatted then show "-".
            Distance = distance;
            Ascent = ascent;
            Descent = descent;
            // maxHeight is set in the same step as minHeight, so checking one is enough.
            if (minHeight.HasValue)
            {
                MinHeight = minHeight.Value;
                MaxHeight = maxHeight.Value;
            }
            var first = aPoints[0];
            var last = aPoints[aPoints.Count - 1];
            // A bearing needs two points; with one point it stays null after the reset.
            if (aPoints.Count > 1)
                Bearing = InitialBearing(first.lat, first.lon, last.lat, last.lon);
            // Duration() makes the span positive even when the last time is earlier than the
            // first. Without both times, the current profile gives the estimate, and if there is
            // no profile EstimatedTime stays null.
            if (first.timeSpecified && last.timeSpecified)
                EstimatedTime = (last.time - first.time).Duration();
            else if (OMN3.ViewModels.EstimatedTimeViewModel.Current is OMN3.ViewModels.EstimatedTime profile)
                EstimatedTime = profile.Estimate(distance, ascent, descent);
        }

        /// <summary>
        /// Adds the statistics of the parts, as a line made of them one after another.
        /// </summary>
        protected void SetStatsFromParts(IEnumerable<Statistics> aParts)
        {
            // Writes fields directly, so no single notifications are raised. With no parts every
            // value stays null. Once any part exists, distance, ascent and descent become numbers,
            // with a null part counted as 0. Time adds up only the parts that have one. Bearing,
            // area and the total fields are not set here.
            StatsReset();
            foreach (var part in aParts)
            {
                _distance = (_distance ?? 0) + (part._distance ?? 0);
                _ascent = (_ascent ?? 0) + (part._ascent ?? 0);
                _descent = (_descent ?? 0) + (part._descent ?? 0);
                if (part._minHeight.HasValue)
                    _minHeight = Math.Min(_minHeight ?? part._minHeight.Value, part._minHeight.Value);
                if (part._maxHeight.HasValue)
                    _maxHeight = Math.Max(_maxHeight ?? part._maxHeight.Value, part._maxHeight.Value);
                if (part._estimatedTime.HasValue)
                    _estimatedTime = (_estimatedTime ?? TimeSpan.Zero) + part._estimatedTime.Value;
            }
            // An empty property name is the INotifyPropertyChanged way of saying that every
            // property has changed.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Initial great-circle bearing from point 1 to point 2, in degrees clockwise from north.
        /// From (lat 0, lon 0) to (lat 0, lon 1), x is 0 and y is positive, so Atan2 gives 90.
        /// </summary>
        private static double InitialBearing(double aLat1, double aLon1, double aLat2, double aLon2)
        {
            double phi1 = aLat1 * Math.PI / 180, phi2 = aLat2 * Math.PI / 180;
            double dLambda = (aLon2 - aLon1) * Math.PI / 180;
            double y = Math.Sin(dLambda) * Math.Cos(phi2);
            double x = Math.Cos(phi1) * Math.Sin(phi2) - Math.Sin(phi1) * Math.Cos(phi2) * Math.Cos(dLambda);
            // Atan2 returns -180 to 180; adding 360 and taking % 360 maps this to 0 up to 360, so
            // -90 becomes 270.
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>
        /// Hours and minutes, e.g. 1:05, or days as well once past a day, e.g. 2d 3:00.
        /// </summary>
        protected static string timeSpanFormatter(TimeSpan aTimeSpan)
        {
            // Hours is the part left over after whole days: 26 h 5 min gives "1d 2:05". Minutes
            // are padded to two digits, hours are not.
            return aTimeSpan.Days > 0
                ? $"{aTimeSpan.Days}d {aTimeSpan.Hours}:{aTimeSpan.Minutes:00}"
                : $"{aTimeSpan.Hours}:{aTimeSpan.Minutes:00}";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract Task CalculateStats();

        private const double EARTH_RADIUS = 6371009;

        #region MinHeight
        private string minHeightFormatted;
        [XmlIgnore]
        public double MinHeight
        {
            // Setter only, with no getter; it notifies the formatted property and not MinHeight
            // itself.
            set { _minHeight = value; this.OnPropertyChanged("MinHeightFormatted"); }
        }
        [XmlIgnore]
        public string MinHeightFormatted
        {
            get
            {
                return MapPage.Instance.heightDisplayFormat(_minHeight);
            }
        }
        #endregion


        #region MaxHeight

        private string maxHeightFormatted;

        [XmlIgnore]
        public double MaxHeight
        {
            set { _maxHeight = value; this.OnPropertyChanged("MaxHeightFormatted"); }
        }
        [XmlIgnore]
        public string MaxHeightFormatted
        {
            get
            {
                return MapPage.Instance.heightDisplayFormat(_maxHeight);
            }
        }
        #endregion

        #region CumulativeMinHeight
        [XmlIgnore]
        public double CumulativeMinHeight
        {
            // Unlike the other setters, the two cumulative height setters raise no notification.
            set { _cumulativeMinHeight = value; }
        }
        #endregion

        #region CumulativeMaxHeight
        [XmlIgnore]
        public double CumulativeMaxHeight
        {
            set { _cumulativeMaxHeight = value; }
        }
        #endregion

        #region Ascent
        [XmlIgnore]
        public double? Ascent
        {
            set { _ascent = value; this.OnPropertyChanged("AscentFormatted"); }
        }

        private string ascentFormatted;

        [XmlIgnore]
        public string AscentFormatted
        {
            get
            {
                // Null or zero shows "-". Otherwise the metre value is multiplied by
                // heightDisplayScalar, and the unit reads "m" or "ft" according to metricOption.
                if (_ascent == null || _ascent.Value == 0.0000)
                    return "-";
                else
                    return string.Format("{0} {1}",
                       Utilities.FormatValue(_ascent.Value * OMN2.MapPage.Instance.heightDisplayScalar, "#,### ##0"),
                        OMN2.MapPage.Instance.metricOption ? "m" : "ft");
            }
        }
        #endregion

        #region Descent
        [XmlIgnore]
        public double? Descent
        {
            set { _descent = value; this.OnPropertyChanged("DescentFormatted"); }
        }

        private string descentFormatted;

        [XmlIgnore]
        public string DescentFormatted
        {
            get
            {
                // Same rules as AscentFormatted, applied to the descent.
                if (_descent == null || _descent.Value == 0.0000)
                    return "-";
                else
                    return string.Format("{0} {1}",
                       Utilities.FormatValue(_descent.Value * OMN2.MapPage.Instance.heightDisplayScalar, "#,### ##0"),
                        OMN2.MapPage.Instance.metricOption ? "m" : "ft");
            }
        }
        #endregion

        #region TotalAscent
        [XmlIgnore]
        public double TotalAscent
        {
            set { _totalAscent = value; this.OnPropertyChanged("TotalAscentFormatted"); }
        }

        private string totalAscentFormatted;

        [XmlIgnore]
        public string TotalAscentFormatted
        {
            get
            {
                // GetValueOrDefault turns null into 0, so both null and zero show "-" and .Value
                // below is never read on null.
                if (_totalAscent.GetValueOrDefault() == 0)
                    return "-";
                else
                    return string.Format("{0} {1}",
                       Utilities.FormatValue(_totalAscent.Value * OMN2.MapPage.Instance.heightDisplayScalar, "#,### ##0"),
                        OMN2.MapPage.Instance.metricOption ? "m" : "ft");
            }
        }
        #endregion

        #region TotalDescent
        [XmlIgnore]
        public double TotalDescent
        {
            set { _totalDescent = value; this.OnPropertyChanged("TotalDescentFormatted"); }
        }

        private string totalDescentFormatted;

        [XmlIgnore]
        public string TotalDescentFormatted
        {
            get
            {
                // Same null-or-zero rule as TotalAscentFormatted.
                if (_totalDescent.GetValueOrDefault() == 0)
                    return "-";
                else
                    return string.Format("{0} {1}",
                          Utilities.FormatValue(_totalDescent.Value * OMN2.MapPage.Instance.heightDisplayScalar, "#,### ##0"),
                        OMN2.MapPage.Instance.metricOption ? "m" : "ft");
            }
        }
        #endregion

        #region Distance
        [XmlIgnore]
        public double Distance
        {
            set { _distance = value; this.OnPropertyChanged("DistanceFormatted"); }
        }

        private string distanceFormatted;

        [XmlIgnore]
        public string DistanceFormatted
        {
            get
            {
                // Null is passed on as it is; distanceDisplayFormat decides what to show for it.
                return MapPage.Instance.distanceDisplayFormat(_distance);
            }
        }
        #endregion

        #region HiddenDistance
        [XmlIgnore]
        public double HiddenDistance
        {
            set { _hiddenDistance = value; this.OnPropertyChanged("HiddenDistanceFormatted"); }
        }

        private string hiddenDistanceFormatted;

        [XmlIgnore]
        public string HiddenDistanceFormatted
        {
            get
            {
                return MapPage.Instance.distanceDisplayFormat(_hiddenDistance);
            }
        }
        #endregion

        #region TotalDistance
        [XmlIgnore]
        public double TotalDistance
        {
            // Reads 0 when never set. The setter notifies CumulativeDistanceFormatted, which shows
            // the same field.
            get { return _totalDistance ?? 0; }
            set { _totalDistance = value; this.OnPropertyChanged("CumulativeDistanceFormatted"); }
        }

        private string cumulativeDistanceFormatted;

        [XmlIgnore]
        public string CumulativeDistanceFormatted
        {
            get
            {
                return MapPage.Instance.distanceDisplayFormat(_totalDistance);
            }
        }
        #endregion

        #region TotalHiddenDistance
        [XmlIgnore]
        public double TotalHiddenDistance
        {
            // Notifies CumulativeHiddenDistanceFormatted, the text shown for this field.
            set { _totalHiddenDistance = value; this.OnPropertyChanged("CumulativeHiddenDistanceFormatted"); }
        }

        private string cumulativeHiddenDistanceFormatted;

        [XmlIgnore]
        public string CumulativeHiddenDistanceFormatted
        {
            get
            {
                return MapPage.Instance.distanceDisplayFormat(_totalHiddenDistance);
            }
        }
        #endregion

        #region Bearing
        [XmlIgnore]
        public double Bearing
        {
            set { _bearing = value; this.OnPropertyChanged("BearingFormatted"); }
        }

        private string bearingFormatted;

        [XmlIgnore]
        public string BearingFormatted
        {
            get
            {
                // With the default format, 90.4 shows as "90 T". A null bearing formats as an
                // empty string, which leaves only " T".
                return string.Format(bearingFormat ?? "{0:0} T", _bearing);
            }
        }

        #endregion

        #region EstimatedTime
        [XmlIgnore]
        public TimeSpan EstimatedTime
        {
            set { _estimatedTime = value; this.OnPropertyChanged("EstimatedTimeFormatted"); }
        }
        [XmlIgnore]
        public TimeSpan? _estimatedTime;
        [XmlIgnore]
        public TimeSpan? _totalEstimatedTime;

        private string estimatedTimeFormatted;
        [XmlIgnore]
        public string EstimatedTimeFormatted
        {
            get
            {
                // Null shows "-". Unlike ascent, a zero span is still formatted, as "0:00".
                if (!_estimatedTime.HasValue)
                    return "-";
                return timeSpanFormatter(_estimatedTime.Value);
            }
        }
        #endregion

        #region Area
        [XmlIgnore]
        public double Area
        {
            set { _area = value; this.OnPropertyChanged("AreaFormatted"); }
        }

        private string areaFormatted;

        [XmlIgnore]
        public string AreaFormatted
        {
            get
            {
                // Null or zero shows "-"; otherwise the custom or default format string is passed
                // to AreaFormat together with the area.
                if (_area.GetValueOrDefault() == 0)
                    return "-";
                else
                    return (areaFormat ?? "{0:0.00} NM2").AreaFormat(_area);
            }
        }
        #endregion

        #region TotalEstimatedTime
        [XmlIgnore]
        public TimeSpan TotalEstimatedTime
        {
            // Notifies TotalEstimatedTimeFormatted, which uses the same rules as
            // EstimatedTimeFormatted.
            set { _totalEstimatedTime = value; this.OnPropertyChanged("TotalEstimatedTimeFormatted"); }
        }

        private string totalEstimatedTimeFormatted;
        [XmlIgnore]
        public string TotalEstimatedTimeFormatted
        {
            get
            {
                if (!_totalEstimatedTime.HasValue)
                    return "-";
                return timeSpanFormatter(_totalEstimatedTime.Value);
            }
        }
        #endregion
        #region IsReversed
        [XmlIgnore]
        public bool IsReversed
        {
            // Notifies under its own name, unlike the statistic setters, which notify their
            // Formatted properties.
            set { isReversed = value; this.OnPropertyChanged("IsReversed"); }
        }
        #endregion

        /// <summary>
        /// Hides the base method, so the setters here and in derived classes pass through the
        /// suppress check. Notifications raised while the count is non-zero are dropped, not
        /// queued, so a caller has to raise them again after lowering the count back to zero.
        /// </summary>
        protected new virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (_designMetricsSuppressCount == 0)
            {
                base.OnPropertyChanged(propertyName);
            }
        }
    }
}
