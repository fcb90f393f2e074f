/*
 * Holds a latitude (y) and longitude (x) in degrees with a height and a datum, and builds such a
 * point from a point of another grid. ConvertToGeneric picks the inverse projection by the
 * source's type, adds the OSGB36-to-WGS84 shift for British grid points, and sends any type it
 * does not handle through GPGrid_WGS84 and back into itself. The binary record is type, version, a
 * constant 1, then x, y and height as doubles. The BinaryReader constructor and
 * CustomLoadFromStream together read that same layout back.
 */
using System;
using System.IO;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// Latitude and longitude on WGS84: x is the longitude and y the latitude, in degrees.
    /// Every other grid point converts to this one first.
    /// </summary>
    [Serializable]
    public class GPGeodesic : GPBaseGeodesic
    {
        /// <summary>
        /// Stays nWGS84 for the latitude-first and BinaryReader constructors; the datum
        /// constructors replace it.
        /// </summary>
        private readonly GPDatum datum = GPDatum.nWGS84;

        /// <summary>
        /// Takes latitude first, while every datum constructor takes x (longitude) before y
        /// (latitude).
        /// </summary>
        public GPGeodesic(double latitude, double longitude, double height)
        {
            y = latitude;
            x = longitude;
            this.height = height;
        }

        public GPGeodesic(GPDatum aDatum)
        {
            datum = aDatum;
        }

        /// <summary>
        /// aX is the longitude and aY the latitude, so a caller passes longitude first.
        /// </summary>
        public GPGeodesic(GPDatum aDatum, double aX, double aY) : this(aDatum)
        {
            x = aX;
            y = aY;
        }

        public GPGeodesic(GPDatum aDatum, double aX, double aY, double aHeight) : this(aDatum, aX, aY)
        {
            height = aHeight;
        }

        /// <summary>
        /// Reads a point after its caller has read the type and version.
        /// </summary>
        public GPGeodesic(BinaryReader aReader)
        {
            // Skips two Int32 values; CustomLoadFromStream then skips a third before the doubles,
            // matching the type, version and 1 that CustomSaveToStream writes.
            aReader.ReadInt32();
            aReader.ReadInt32();
            CustomLoadFromStream(aReader);
        }

        public override int ObjType => (int)enObjType.objectGPGeodesicCG;
        public override string GridType => "WGS84";
        public override enGridType iGridType => enGridType.geodesic;
        public override GPDatum Datum() => datum;

        /// <summary>
        /// Compares x, y and height exactly, with no tolerance, and ignores the datum; a point of
        /// any other type, even a GPGrid_WGS84 at the same place, is unequal.
        /// </summary>
        public override bool Equals(IGP gp) =>
            gp is GPGeodesic other && Equals(other.xValue, other.yValue, other.heightValue);

        public override bool Equals(double x, double y, double height) =>
            this.x == x && this.y == y && this.height == height;

        /// <summary>
        /// A new WGS84 point at the place of the source point, whatever its grid.
        /// </summary>
        public override IGP ConvertToGeneric(ref IGP sourcePoint)
        {
            double latitude, longitude;
            // The projected cases read their coordinates through this cast, and every case that
            // breaks out of the switch takes its height from it.
            var source = sourcePoint as GPBase;
            switch (sourcePoint)
            {
                case GPGeodesic geodesic:
                    latitude = geodesic.yValue;
                    longitude = geodesic.xValue;
                    break;
                case GPOSGB _:
                    // The inverse National Grid projection gives OSGB36 latitude and longitude,
                    // which the next line shifts onto WGS84.
                    GPGeodesy.FromGrid(GPGeodesy.NationalGrid, source.xValue, source.yValue, out latitude, out longitude);
                    GPGeodesy.Shift(GPGeodesy.OSGB36, GPGeodesy.WGS84, ref latitude, ref longitude);
                    break;
                case GPUTM _:
                    GPGeodesy.FromGrid(GPUTM.Projection(source.xValue), GPUTM.Easting(source.xValue), source.yValue, out latitude, out longitude);
                    break;
                case GPGrid_Lambert93 _:
                    // No datum shift follows, because GPGeodesy treats RGF93 as WGS84.
                    GPGeodesy.FromLambert93(source.xValue, source.yValue, out latitude, out longitude);
                    break;
                case GPGrid_WGS84 wgs84:
                    // Both Latitude and Longitude must be set, since Value on a null throws
                    // InvalidOperationException; the result carries this instance's datum.
                    return new GPGeodesic(datum, wgs84.Longitude.Value, wgs84.Latitude.Value, wgs84.Height);
                default:
                    // Once GPConvert has filled the GPGrid_WGS84, the recursive call lands in the
                    // case above and returns.
                    IGP wgs84Point = new GPGrid_WGS84();
                    GPConvert.ConvertTo(ref wgs84Point, sourcePoint);
                    return ConvertToGeneric(ref wgs84Point);
            }
            return new GPGeodesic(datum, longitude, latitude, source.heightValue);
        }

        /// <summary>
        /// Both the latitude/longitude pair and the x/y pair get the same two values; the height is
        /// not stored.
        /// </summary>
        public override IGPElement Save() =>
            new GPElement { grid = iGridType, latitude = y, longitude = x, x = x, y = y };

        public override void CustomSaveToStream(BinaryWriter aWriter)
        {
            aWriter.Write(ObjType);
            aWriter.Write(ObjVersion);
            aWriter.Write(1);
            aWriter.Write(x);
            aWriter.Write(y);
            aWriter.Write(height);
        }

        public override void CustomLoadFromStream(BinaryReader aReader)
        {
            // Discards the constant 1 that CustomSaveToStream writes after the version.
            aReader.ReadInt32();
            x = aReader.ReadDouble();
            y = aReader.ReadDouble();
            height = aReader.ReadDouble();
        }

        public override void CustomLoadFromStream(IGPElement igpElement)
        {
            // Height keeps whatever value it had before.
            y = igpElement.latitude;
            x = igpElement.longitude;
        }

        /// <summary>
        /// For example, y = -33.5 and x = 151.25 give "33.500000°S 151.250000°E"; a zero counts as
        /// N or E.
        /// </summary>
        public override string ToStringUnit() =>
            $"{Math.Abs(y):0.000000}°{(y < 0 ? "S" : "N")} {Math.Abs(x):0.000000}°{(x < 0 ? "W" : "E")}";
    }
}
