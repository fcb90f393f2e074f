using Nito.AsyncEx;
using OMN2;
using TelreTra.Utils;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace OMN2Core.GPX.GPX11
{
    /// <summary>
    /// Base for route and track items that hold raw statistic values and expose each one as display
    /// text for bound views.
    /// </summary>
    public abstract class Statistics : BaseViewModel
    {
        /// <summary>
        /// Writing these backing fields directly skips the change notification, so bound views stay
        /// stale until the matching property setter runs or the Formatted name is raised.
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StatsReset()
        {
        }

        /// <summary>
        /// Subclasses fill the statistic values through the setters so that every affected
        /// Formatted property is raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract Task CalculateStats();

        /// <summary>
        /// Mean Earth radius in metres, so distances derived from it come out in metres.
        /// </summary>
        private const double EARTH_RADIUS = (double)6371009;

        #region MinHeight
        private string minHeightFormatted;
        [XmlIgnore]
        public double MinHeight
        {
            set { _minHeight = value; this.OnPropertyChanged("MinHeightFormatted"); }
        }
        [XmlIgnore]
        public string MinHeightFormatted
        {
            get
            {
                // The unit setting is read each time the text is fetched, so after a unit switch
                // this name must be raised again for views to update.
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
            // This setter raises no change notification, so nothing bound to cumulative minimum
            // height refreshes when it changes.
            set { _cumulativeMinHeight = value; }
        }
        #endregion

        #region CumulativeMaxHeight
        [XmlIgnore]
        public double CumulativeMaxHeight
        {
            // This setter raises no change notification, so nothing bound to cumulative maximum
            // height refreshes when it changes.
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
                // A missing or zero ascent shows "-" rather than "0 m", so a flat leg and an
                // unknown leg look the same.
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
                // GetValueOrDefault turns null into 0, so null and zero both show "-", and the
                // later .Value is only reached when a value is present.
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
            // The setter raises CumulativeDistanceFormatted, not TotalDistanceFormatted, so
            // bindings must use that name or they will not refresh.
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
            // The setter raises CumulativeHiddenDistanceFormatted, so views must bind to that name
            // to see the total hidden distance change.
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
                // With no custom format a bearing of 123.6 shows as "124 T", and a null bearing
                // formats as empty text followed by " T".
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
                // A leg with no estimate shows "-" instead of a zero duration.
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
                // A missing or zero area shows "-", otherwise the custom area format or two
                // decimals with the NM2 suffix is used.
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
            // IsReversed raises its own name, unlike the statistic setters, which raise their
            // Formatted names.
            set { isReversed = value; this.OnPropertyChanged("IsReversed"); }
        }
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Change notifications are dropped while the suppress count is non-zero, so bound
            // views keep showing old text until another change is raised after the count returns
            // to zero.
            if (_designMetricsSuppressCount == 0)
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
