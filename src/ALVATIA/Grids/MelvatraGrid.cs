/*
 * Holds two coordinate types. Point is a bare pair of doubles. BasePoint's x and y double as
 * longitude and latitude in radians, and it carries a map type and zoom id. BasePoint's static
 * methods convert between radians and spherical Mercator metres and copy the zoom id between
 * points. The two classes share no code.
 */
using System;
using System.IO;

namespace ALVATIA.Grids
{
    public class Point
    {
        private double _x;
        private double _y;

        public double x
        {
            get { return _x; }
            set { _x = value; }
        }

        public double y
        {
            get { return _y; }
            set { _y = value; }
        }

        public Point()
        {
        }

        public Point(double aX, double aY)
        {
            _x = aX;
            _y = aY;
        }
    }

    public class BasePoint
    {
        private double _x;
        private double _y;

        private bool _isLoaded, _isInError;
        private int _mapTypeId;

        /// <summary>
        /// The same radius scales radians to metres and metres back, so the two conversions invert
        /// each other.
        /// </summary>
        private const double EarthRadius = 6378137;

        /// <summary>
        /// A write-only alias of _MapTypeZoomID; both set the same field.
        /// </summary>
        public int _MapTypeId
        {
            set { _mapTypeId = value; }
        }

        /// <summary>
        /// The map type and zoom id (MTZI); the same value as _MapTypeId.
        /// </summary>
        public int _MapTypeZoomID
        {
            get { return _mapTypeId; }
            set { _mapTypeId = value; }
        }

        public double x
        {
            get { return _x; }
            set { _x = value; }
        }

        public double y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// x holds the longitude and y the latitude, in radians.
        /// </summary>
        protected double _longitudeRadians
        {
            get { return _x; }
            set { _x = value; }
        }

        protected double _latitudeRadians
        {
            get { return _y; }
            set { _y = value; }
        }

        public double longitudeRadians
        {
            get { return _x; }
            set { _x = value; }
        }

        public double latitudeRadians
        {
            get { return _y; }
            set { _y = value; }
        }

        public bool IsLoaded
        {
            set { }
        }

        public bool IsInError
        {
            set { }
        }

        public BasePoint()
        {
        }

        public BasePoint(int aMTZI)
        {
            _mapTypeId = aMTZI;
        }

        public BasePoint(double aX, double aY)
        {
            _x = aX;
            _y = aY;
        }

        public BasePoint(double aX, double aY, int aMapTypeZoomID) : this(aX, aY)
        {
            _mapTypeId = aMapTypeZoomID;
        }

        /// <summary>
        /// Resets only the coordinates; the map type and zoom id stays as it was.
        /// </summary>
        public void clear()
        {
            _x = 0;
            _y = 0;
        }

        /// <summary>
        /// Spherical Mercator metres of a point given in radians.
        /// </summary>
        public static BasePoint convertLatLongToMetersRD(BasePoint aLatLong)
        {
            // x is the longitude times the radius, and y is ln(tan(pi/4 + lat/2)) times it. A
            // point at longitude pi and latitude 0 becomes about (20037508.34, 0), and the zoom id
            // is carried over.
            return new BasePoint(aLatLong.longitudeRadians * EarthRadius,
                                 Math.Log(Math.Tan(Math.PI / 4 + aLatLong.latitudeRadians / 2)) * EarthRadius,
                                 aLatLong._MapTypeZoomID);
        }

        /// <summary>
        /// The point in radians of spherical Mercator metres.
        /// </summary>
        public static BasePoint convertMetersRDToLatLong(double aX, double aY)
        {
            // This undoes convertLatLongToMetersRD. For y = 0: exp(0) = 1, atan(1) = pi/4, and
            // 2*pi/4 - pi/2 = 0 radians of latitude. The two-argument constructor leaves the zoom
            // id at 0.
            return new BasePoint(aX / EarthRadius, 2 * Math.Atan(Math.Exp(aY / EarthRadius)) - Math.PI / 2);
        }

        /// <summary>
        /// Gives the top-right corner the zoom id of the bottom-left one.
        /// </summary>
        public static void BLandTRadjustMTZI(ref BasePoint aBL, ref BasePoint aTR)
        {
            // Only the object that aTR refers to changes, and every reference to that object sees
            // the new id.
            aTR._MapTypeZoomID = aBL._MapTypeZoomID;
        }

        public virtual void Save(BinaryWriter w)
        {
        }

        public virtual void Load(BinaryReader r)
        {
        }
    }
}
