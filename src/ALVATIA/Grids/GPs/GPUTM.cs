/*
 * Stores a UTM point by packing zone and easting into x, with the sign of x giving the hemisphere
 * and y the northing. ConvertToGeneric turns any point into a WGS84 geodesic point, takes the zone
 * from its longitude, projects to easting and northing, and packs them into a new GPUTM. Zone,
 * Easting, Projection and ToStringUnit unpack x again. For example, zone 30 with easting 500,000
 * gives x = 30,500,000, or -30,500,000 south of the equator.
 */
using System;
using System.IO;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// Universal Transverse Mercator on WGS84. y is the northing; x holds the zone and the easting
    /// as zone * 1,000,000 + easting, negative in the southern hemisphere.
    /// </summary>
    [Serializable]
    public class GPUTM : GPBaseProjection
    {
        private const double ZoneFactor = 1000000;
        private readonly GPDatum datum = GPDatum.nETRS89;

        public GPUTM(double aX, double aY, bool northernHemisphere)
        {
            // The sign of aX is replaced, so callers may pass the packed value with either sign.
            x = northernHemisphere ? Math.Abs(aX) : -Math.Abs(aX);
            y = aY;
        }

        public GPUTM(GPDatum aDatum)
        {
            datum = aDatum;
        }

        public GPUTM(GPDatum aDatum, double aX, double aY) : this(aDatum)
        {
            x = aX;
            y = aY;
        }

        /// <summary>
        /// Reads a point after its caller has read the type and version.
        /// </summary>
        public GPUTM(BinaryReader aReader)
        {
            // Two Int32 values are read and discarded before the point's own fields are loaded.
            aReader.ReadInt32();
            aReader.ReadInt32();
            CustomLoadFromStream(aReader);
        }

        /// <summary>
        /// Zero counts as northern.
        /// </summary>
        public static bool HemisphereValue(double x) => x >= 0;

        public static bool IsSquareGrid(IGP gp) => gp is GPBaseProjection;

        /// <summary>
        /// The fraction is truncated: |x| = 30,500,000 gives 30.5, so zone 30.
        /// </summary>
        public int Zone => (int)(Math.Abs(x) / ZoneFactor);

        internal static double Easting(double x) => Math.Abs(x) % ZoneFactor;

        internal static GPGeodesy.TransverseMercator Projection(double x) =>
            GPGeodesy.UTM((int)(Math.Abs(x) / ZoneFactor), HemisphereValue(x));

        public override int ObjType => (int)enObjType.objectGPUTMCG;
        public override string GridType => "UTM";
        public override enGridType iGridType => enGridType.UTM;
        public override GPDatum Datum() => datum;

        public override bool Equals(IGP gp) =>
            gp is GPUTM other && Equals(other.xValue, other.yValue, other.heightValue);

        public override bool Equals(double x, double y, double height) =>
            this.x == x && this.y == y && this.height == height;

        /// <summary>
        /// A new UTM point in the zone of the source point's longitude.
        /// </summary>
        public override IGP ConvertToGeneric(ref IGP sourcePoint)
        {
            var geodesic = (GPGeodesic)new GPGeodesic(GPDatum.nWGS84).ConvertToGeneric(ref sourcePoint);
            double latitude = geodesic.yValue, longitude = geodesic.xValue;
            int zone = GPGeodesy.UTMZone(longitude);
            GPGeodesy.ToGrid(GPGeodesy.UTM(zone, latitude >= 0), latitude, longitude, out double easting, out double northing);
            // A latitude of exactly 0 is taken as northern here and in the projection.
            double zoned = zone * ZoneFactor + easting;
            return new GPUTM(datum, latitude >= 0 ? zoned : -zoned, northing) { heightValue = geodesic.heightValue };
        }

        public override IGPElement Save() => new GPElement { grid = iGridType, x = x, y = y };

        /// <summary>
        /// For example, x = -30,500,000 and y = 5,700,000 give "30S 500000E 5700000N".
        /// </summary>
        public override string ToStringUnit() =>
            $"{Zone}{(HemisphereValue(x) ? "N" : "S")} {Easting(x):0}E {y:0}N";
    }
}
