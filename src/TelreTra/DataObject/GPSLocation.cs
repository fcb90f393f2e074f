using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
using ALVATIA.Grids.GPs;

using OMN3.Map;

namespace TelreTra.DataObject
{
    /// <summary>
    /// A GPS fix for the view model.
    /// </summary>
    public class GPSLocation : BaseViewModel
    {
        double _accuracy;
        double? _altitude;
        double _altitudeAccuracy;
        double _heading;
        double _latitude;
        double _longitude;
        double _speed;
        DateTimeOffset _timestamp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GPSLocation() : base()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GPSLocation(Double latitude, Double longitude)
        { }

        /// <summary>
        /// Only Latitude and Longitude are taken from the Realm objects. The other fields keep
        /// their defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GPSLocation(RealmGPSLocation location) : this(location.Latitude, location.Longitude)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GPSLocation(RealmTrackpoint location) : this(location.Latitude, location.Longitude)
        { }

        public double Latitude { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public double Longitude { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public double Accuracy { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        /// <summary>
        /// Altitude is nullable so that a fix with no altitude is not mistaken for one at zero.
        /// </summary>
        public double? Altitude { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public double AltitudeAccuracy { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public double Heading { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public double Speed { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public DateTimeOffset Timestamp { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        /// <summary>
        /// Wgs84Pt and GridPoint have getters only and are derived values.
        /// </summary>
        public wgs84Pt Wgs84Pt { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public GP GridPoint { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
