/*
 * Holds one position fix as a BaseViewModel: latitude and longitude in degrees, plus accuracy,
 * optional altitude, heading, speed and timestamp. The Realm constructors copy only latitude and
 * longitude, so the other values keep their defaults until set. Two getters turn the position into
 * other forms. Wgs84Pt scales the degrees to millionths. GridPoint builds a WGS84 grid point,
 * using altitude as height.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
using ALVATIA.Grids.GPs;

using OMN3.Map;

namespace TelreTra.DataObject
{
    public class GPSLocation : BaseViewModel
    {
        double _accuracy;
        /// <summary>
        /// Altitude is nullable so a fix without height can be told apart from a height of 0.
        /// </summary>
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
        {
            _latitude = latitude;
            _longitude = longitude;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GPSLocation(RealmGPSLocation location) : this(location.Latitude, location.Longitude)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GPSLocation(RealmTrackpoint location) : this(location.Latitude, location.Longitude)
        { }

        public double Latitude { get { return _latitude; } [MethodImpl(MethodImplOptions.NoInlining)] set { _latitude = value; } }
        public double Longitude { get { return _longitude; } [MethodImpl(MethodImplOptions.NoInlining)] set { _longitude = value; } }
        public double Accuracy { get { return _accuracy; } [MethodImpl(MethodImplOptions.NoInlining)] set { _accuracy = value; } }
        public double? Altitude { get { return _altitude; } [MethodImpl(MethodImplOptions.NoInlining)] set { _altitude = value; } }
        public double AltitudeAccuracy { get { return _altitudeAccuracy; } [MethodImpl(MethodImplOptions.NoInlining)] set { _altitudeAccuracy = value; } }
        public double Heading { get { return _heading; } [MethodImpl(MethodImplOptions.NoInlining)] set { _heading = value; } }
        public double Speed { get { return _speed; } [MethodImpl(MethodImplOptions.NoInlining)] set { _speed = value; } }
        public DateTimeOffset Timestamp { get { return _timestamp; } [MethodImpl(MethodImplOptions.NoInlining)] set { _timestamp = value; } }
        /// <summary>
        /// The heading as the nearest of the sixteen points of the compass, N, NNE, NE ... NNW.
        /// </summary>
        public string DirectionCardinalString => "N NNE NE ENE E ESE SE SSE S SSW SW WSW W WNW NW NNW".Split(' ')[(int)Math.Round((_heading % 360 + 360) % 360 / 22.5) % 16];
        /// <summary>
        /// Each getter call builds a new point from degrees times 1,000,000, longitude first. For
        /// example, latitude 51.5 and longitude -0.12 give x = -120000 and y = 51500000.
        /// </summary>
        public wgs84Pt Wgs84Pt { [MethodImpl(MethodImplOptions.NoInlining)] get { return new wgs84Pt(_longitude * 1000000, _latitude * 1000000); } }
        /// <summary>
        /// When Altitude is null the height passed is 0. A new GP is built on each read.
        /// </summary>
        public GP GridPoint { [MethodImpl(MethodImplOptions.NoInlining)] get { return new GP(new GPGrid_WGS84 { Latitude = _latitude, Longitude = _longitude, Height = _altitude ?? 0 }); } }
    }
}
