/*
 * Holds an easting (x) and northing (y) on the British National Grid with a height and a datum. It
 * builds one from a point of any grid by going through WGS84: the source becomes a GPGeodesic, is
 * shifted from WGS84 to OSGB36, then is projected with the National Grid. Save keeps only x and y,
 * and ToStringUnit puts the two-letter 100 km square before the figures.
 */
using System;
using System.IO;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// Easting (x) and northing (y) on the British National Grid, OSGB36 datum.
    /// </summary>
    [Serializable]
    public class GPOSGB : GPBaseProjection
    {
        private readonly GPDatum datum = GPDatum.nOSGB36;

        /// <summary>
        /// The datum given here replaces nOSGB36; only the BinaryReader constructor keeps the
        /// default.
        /// </summary>
        public GPOSGB(GPDatum aDatum, double aX, double aY)
        {
            datum = aDatum;
            x = aX;
            y = aY;
        }

        public GPOSGB(GPDatum aDatum, double aX, double aY, double aHeight) : this(aDatum, aX, aY)
        {
            height = aHeight;
        }

        /// <summary>
        /// Reads a point after its caller has read the type and version.
        /// </summary>
        public GPOSGB(BinaryReader aReader)
        {
            // Discards two Int32 values before the inherited stream loader reads the rest.
            aReader.ReadInt32();
            aReader.ReadInt32();
            CustomLoadFromStream(aReader);
        }

        public override int ObjType => (int)enObjType.objectGPOSGBCG;
        public override string GridType => "OSGB";
        public override enGridType iGridType => enGridType.enOSGB36;
        public override GPDatum Datum() => datum;

        /// <summary>
        /// Exact comparison of x, y and height; the datum is ignored.
        /// </summary>
        public override bool Equals(IGP gp) =>
            gp is GPOSGB other && Equals(other.xValue, other.yValue, other.heightValue);

        public override bool Equals(double x, double y, double height) =>
            this.x == x && this.y == y && this.height == height;

        public override IGP ConvertToGeneric(ref IGP sourcePoint)
        {
            var geodesic = (GPGeodesic)new GPGeodesic(GPDatum.nWGS84).ConvertToGeneric(ref sourcePoint);
            double latitude = geodesic.yValue, longitude = geodesic.xValue;
            GPGeodesy.Shift(GPGeodesy.WGS84, GPGeodesy.OSGB36, ref latitude, ref longitude);
            GPGeodesy.ToGrid(GPGeodesy.NationalGrid, latitude, longitude, out double easting, out double northing);
            // The new point takes this instance's datum and the height of the WGS84 intermediate.
            return new GPOSGB(datum, easting, northing, geodesic.heightValue);
        }

        public override IGPElement Save() => new GPElement { grid = iGridType, x = x, y = y };

        /// <summary>
        /// For 651409, 313177 this gives "TG 651409 313177"; the 000000 format pads to six figures
        /// and rounds any fraction.
        /// </summary>
        public override string ToStringUnit() =>
            $"{GPGeodesy.BritishSquare(x, y)} {x:000000} {y:000000}";
    }
}
