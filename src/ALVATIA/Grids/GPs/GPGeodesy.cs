/*
 * Converts positions between latitude and longitude on an ellipsoid, earth-centred cartesian
 * coordinates and plane grid coordinates. A datum shift passes through cartesian coordinates and
 * WGS84. Transverse Mercator runs series terms in both directions, and its inverse finds the
 * latitude by iteration. Lambert 93 uses a two-parallel conic on the WGS84 ellipsoid. The
 * grid-reference helpers turn eastings and northings into the letters of a 100 km square and read
 * lettered or all-figure references back into metres. The datum and projection objects are shared
 * static fields whose contents are public, so changing one affects every caller.
 */
using System;
using System.Text.RegularExpressions;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// Datum shifts (Helmert), Transverse Mercator and Lambert conformal conic projections, and
    /// the lettered grid references of the British and Irish grids.
    /// Angles are in degrees, lengths in metres.
    /// </summary>
    internal static class GPGeodesy
    {
        /// <summary>
        /// A and B are the semi-major and semi-minor axes in metres. Helmert adds Tx, Ty and Tz in
        /// metres, scales by S in parts per million and rotates by Rx, Ry and Rz in arc seconds,
        /// all as the shift from WGS84 onto this datum.
        /// </summary>
        internal class Datum
        {
            public double A, B, Tx, Ty, Tz, S, Rx, Ry, Rz;
        }

        /// <summary>
        /// F0 scales the central meridian, Lat0 and Lon0 are the true origin in degrees, and E0 and
        /// N0 are added to the easting and northing.
        /// </summary>
        internal class TransverseMercator
        {
            public Datum Datum;
            public double F0, Lat0, Lon0, E0, N0;
        }

        /// <summary>
        /// Radians in one arc second; Helmert multiplies the rotations by it.
        /// </summary>
        private const double ArcSecond = Math.PI / (180 * 3600);

        /// <summary>WGS84; ETRS89 and RGF93 are taken as the same.</summary>
        internal static readonly Datum WGS84 = new Datum { A = 6378137, B = 6356752.314245 };

        /// <summary>OSGB36 on the Airy 1830 ellipsoid, with the shift from WGS84.</summary>
        internal static readonly Datum OSGB36 = new Datum
        {
            A = 6377563.396, B = 6356256.909,
            Tx = -446.448, Ty = 125.157, Tz = -542.060, S = 20.4894,
            Rx = -0.1502, Ry = -0.2470, Rz = -0.8421
        };

        /// <summary>Ireland 1965 / TM75 on the modified Airy ellipsoid, with the shift from WGS84.</summary>
        internal static readonly Datum Ireland = new Datum
        {
            A = 6377340.189, B = 6356034.447,
            Tx = -482.530, Ty = 130.596, Tz = -564.557, S = -8.150,
            Rx = 1.042, Ry = 0.214, Rz = 0.631
        };

        /// <summary>
        /// GPOSGB projects onto this grid and GPGeodesic reads from it, both after or before the
        /// OSGB36 shift.
        /// </summary>
        internal static readonly TransverseMercator NationalGrid = new TransverseMercator
        { Datum = OSGB36, F0 = 0.9996012717, Lat0 = 49, Lon0 = -2, E0 = 400000, N0 = -100000 };

        internal static readonly TransverseMercator IrishGrid = new TransverseMercator
        { Datum = Ireland, F0 = 1.000035, Lat0 = 53.5, Lon0 = -8, E0 = 200000, N0 = 250000 };

        private static double Rad(double degrees) => degrees * Math.PI / 180;

        private static double Deg(double radians) => radians * 180 / Math.PI;

        #region Datum shift
        /// <summary>
        /// Moves a latitude and longitude from one datum to another; the height is kept.
        /// </summary>
        internal static void Shift(Datum from, Datum to, ref double latitude, ref double longitude)
        {
            // Compares references, so a datum shifted onto itself comes back untouched.
            if (from == to)
                return;
            // ToCartesian has no height term, so the shift is worked at zero ellipsoidal height
            // and the height never enters it.
            ToCartesian(from, latitude, longitude, out double x, out double y, out double z);
            // The -1 step takes the source datum's cartesian point back to WGS84, and the +1 step
            // then moves it onto the target. WGS84 has no parameters, so its step is skipped;
            // OSGB36 to WGS84 runs only the -1 step.
            if (from != WGS84)
                Helmert(from, -1, ref x, ref y, ref z);
            if (to != WGS84)
                Helmert(to, 1, ref x, ref y, ref z);
            FromCartesian(to, x, y, z, out latitude, out longitude);
        }

        private static void ToCartesian(Datum d, double latitude, double longitude, out double x, out double y, out double z)
        {
            double phi = Rad(latitude), lambda = Rad(longitude);
            // e2 is the first eccentricity squared, 1 - B²/A².
            double e2 = 1 - d.B * d.B / (d.A * d.A);
            // nu is the radius of curvature in the prime vertical at this latitude.
            double nu = d.A / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
            x = nu * Math.Cos(phi) * Math.Cos(lambda);
            y = nu * Math.Cos(phi) * Math.Sin(lambda);
            z = (1 - e2) * nu * Math.Sin(phi);
        }

        private static void FromCartesian(Datum d, double x, double y, double z, out double latitude, out double longitude)
        {
            double e2 = 1 - d.B * d.B / (d.A * d.A);
            double p = Math.Sqrt(x * x + y * y);
            // Starts from the spherical guess and repeats until the latitude moves by at most
            // 1e-12 radians.
            double phi = Math.Atan2(z, p * (1 - e2)), previous;
            do
            {
                previous = phi;
                double nu = d.A / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
                phi = Math.Atan2(z + e2 * nu * Math.Sin(phi), p);
            }
            while (Math.Abs(phi - previous) > 1e-12);
            latitude = Deg(phi);
            // Atan2 gives a longitude between -180 and 180 degrees.
            longitude = Deg(Math.Atan2(y, x));
        }

        /// <summary>
        /// The seven-parameter shift from WGS84 to the datum (sign 1) or back (sign -1).
        /// </summary>
        private static void Helmert(Datum d, int sign, ref double x, ref double y, ref double z)
        {
            // Multiplying by sign negates all seven parameters, so the same small-angle formula
            // serves both directions.
            double s = sign * d.S * 1e-6;
            double rx = sign * d.Rx * ArcSecond, ry = sign * d.Ry * ArcSecond, rz = sign * d.Rz * ArcSecond;
            // All three results are worked from the old x, y and z before any is assigned, because
            // each line needs the unchanged values.
            double x2 = sign * d.Tx + (1 + s) * x - rz * y + ry * z;
            double y2 = sign * d.Ty + rz * x + (1 + s) * y - rx * z;
            double z2 = sign * d.Tz - ry * x + rx * y + (1 + s) * z;
            x = x2;
            y = y2;
            z = z2;
        }
        #endregion

        #region Transverse Mercator
        /// <summary>
        /// Zone 30 has Lon0 = 30 * 6 - 183 = -3; a southern point gets N0 = 10,000,000 so its
        /// northings stay positive.
        /// </summary>
        internal static TransverseMercator UTM(int zone, bool northernHemisphere) => new TransverseMercator
        { Datum = WGS84, F0 = 0.9996, Lat0 = 0, Lon0 = zone * 6 - 183, E0 = 500000, N0 = northernHemisphere ? 0 : 10000000 };

        /// <summary>
        /// Longitude -2 gives floor(178 / 6) + 1 = 30; longitude 180 would give 61, which Min caps
        /// at 60.
        /// </summary>
        internal static int UTMZone(double longitude) => Math.Min(60, (int)Math.Floor((longitude + 180) / 6) + 1);

        /// <summary>
        /// The meridional arc in metres from Lat0 to phi, already scaled by F0, as a series in n =
        /// (a - b) / (a + b).
        /// </summary>
        private static double Meridional(TransverseMercator tm, double phi)
        {
            double a = tm.Datum.A, b = tm.Datum.B;
            double n = (a - b) / (a + b), n2 = n * n, n3 = n2 * n;
            double phi0 = Rad(tm.Lat0), dp = phi - phi0, sp = phi + phi0;
            return b * tm.F0 * ((1 + n + 5.0 / 4 * n2 + 5.0 / 4 * n3) * dp
                - (3 * n + 3 * n2 + 21.0 / 8 * n3) * Math.Sin(dp) * Math.Cos(sp)
                + (15.0 / 8 * n2 + 15.0 / 8 * n3) * Math.Sin(2 * dp) * Math.Cos(2 * sp)
                - 35.0 / 24 * n3 * Math.Sin(3 * dp) * Math.Cos(3 * sp));
        }

        internal static void ToGrid(TransverseMercator tm, double latitude, double longitude, out double easting, out double northing)
        {
            double a = tm.Datum.A, b = tm.Datum.B, f0 = tm.F0;
            double e2 = 1 - b * b / (a * a);
            double phi = Rad(latitude), dl = Rad(longitude - tm.Lon0);
            double sin = Math.Sin(phi), cos = Math.Cos(phi), tan2 = Math.Tan(phi) * Math.Tan(phi);
            // nu and rho, the prime vertical and meridian radii of curvature, are both scaled by
            // F0 here, so the terms below need no further scaling.
            double nu = a * f0 / Math.Sqrt(1 - e2 * sin * sin);
            double rho = a * f0 * (1 - e2) / Math.Pow(1 - e2 * sin * sin, 1.5);
            double eta2 = nu / rho - 1;

            // Term i already includes N0. The northing adds even powers of the longitude
            // difference in radians to it, and the easting adds odd powers to E0.
            double i = Meridional(tm, phi) + tm.N0;
            double ii = nu / 2 * sin * cos;
            double iii = nu / 24 * sin * Math.Pow(cos, 3) * (5 - tan2 + 9 * eta2);
            double iiia = nu / 720 * sin * Math.Pow(cos, 5) * (61 - 58 * tan2 + tan2 * tan2);
            double iv = nu * cos;
            double v = nu / 6 * Math.Pow(cos, 3) * (nu / rho - tan2);
            double vi = nu / 120 * Math.Pow(cos, 5) * (5 - 18 * tan2 + tan2 * tan2 + 14 * eta2 - 58 * tan2 * eta2);

            northing = i + ii * Math.Pow(dl, 2) + iii * Math.Pow(dl, 4) + iiia * Math.Pow(dl, 6);
            easting = tm.E0 + iv * dl + v * Math.Pow(dl, 3) + vi * Math.Pow(dl, 5);
        }

        internal static void FromGrid(TransverseMercator tm, double easting, double northing, out double latitude, out double longitude)
        {
            double a = tm.Datum.A, b = tm.Datum.B, f0 = tm.F0;
            double e2 = 1 - b * b / (a * a);
            // Steps the latitude by the northing still unmatched divided by a * F0, and stops once
            // the meridional arc is within 0.00001 m.
            double phi = Rad(tm.Lat0), m = 0;
            do
            {
                phi += (northing - tm.N0 - m) / (a * f0);
                m = Meridional(tm, phi);
            }
            while (Math.Abs(northing - tm.N0 - m) >= 0.00001);

            double sin = Math.Sin(phi), sec = 1 / Math.Cos(phi), tan = Math.Tan(phi), tan2 = tan * tan;
            double nu = a * f0 / Math.Sqrt(1 - e2 * sin * sin);
            double rho = a * f0 * (1 - e2) / Math.Pow(1 - e2 * sin * sin, 1.5);
            double eta2 = nu / rho - 1;

            double vii = tan / (2 * rho * nu);
            double viii = tan / (24 * rho * Math.Pow(nu, 3)) * (5 + 3 * tan2 + eta2 - 9 * tan2 * eta2);
            double ix = tan / (720 * rho * Math.Pow(nu, 5)) * (61 + 90 * tan2 + 45 * tan2 * tan2);
            double x = sec / nu;
            double xi = sec / (6 * Math.Pow(nu, 3)) * (nu / rho + 2 * tan2);
            double xii = sec / (120 * Math.Pow(nu, 5)) * (5 + 28 * tan2 + 24 * tan2 * tan2);
            double xiia = sec / (5040 * Math.Pow(nu, 7)) * (61 + 662 * tan2 + 1320 * tan2 * tan2 + 720 * tan2 * tan2 * tan2);

            // The series below are in powers of the distance from the false easting: latitude
            // takes even powers and longitude odd ones.
            double de = easting - tm.E0;
            latitude = Deg(phi - vii * Math.Pow(de, 2) + viii * Math.Pow(de, 4) - ix * Math.Pow(de, 6));
            longitude = tm.Lon0 + Deg(x * de - xi * Math.Pow(de, 3) + xii * Math.Pow(de, 5) - xiia * Math.Pow(de, 7));
        }
        #endregion

        #region Lambert 93
        /// <summary>
        /// Standard parallels at 49 and 44 degrees, origin at 46.5 N 3 E, and false origin 700000
        /// E, 6600000 N.
        /// </summary>
        private const double LambertLat1 = 49, LambertLat2 = 44, LambertLatF = 46.5, LambertLonF = 3;
        private const double LambertEF = 700000, LambertNF = 6600000;

        private static double LambertT(double e, double phi) =>
            Math.Tan(Math.PI / 4 - phi / 2) / Math.Pow((1 - e * Math.Sin(phi)) / (1 + e * Math.Sin(phi)), e / 2);

        private static double LambertM(double e, double phi) =>
            Math.Cos(phi) / Math.Sqrt(1 - e * e * Math.Sin(phi) * Math.Sin(phi));

        /// <summary>
        /// Recomputed on every call from the WGS84 ellipsoid: n is the cone constant, aF scales the
        /// radius, and rF is the radius at the origin latitude.
        /// </summary>
        private static void LambertConstants(out double e, out double n, out double aF, out double rF)
        {
            e = Math.Sqrt(1 - WGS84.B * WGS84.B / (WGS84.A * WGS84.A));
            double m1 = LambertM(e, Rad(LambertLat1)), m2 = LambertM(e, Rad(LambertLat2));
            double t1 = LambertT(e, Rad(LambertLat1)), t2 = LambertT(e, Rad(LambertLat2));
            n = (Math.Log(m1) - Math.Log(m2)) / (Math.Log(t1) - Math.Log(t2));
            aF = WGS84.A * m1 / (n * Math.Pow(t1, n));
            rF = aF * Math.Pow(LambertT(e, Rad(LambertLatF)), n);
        }

        /// <summary>
        /// At 46.5 N 3 E, r equals rF and theta is 0, so the point lands on 700000 E, 6600000 N.
        /// </summary>
        internal static void ToLambert93(double latitude, double longitude, out double easting, out double northing)
        {
            LambertConstants(out double e, out double n, out double aF, out double rF);
            double r = aF * Math.Pow(LambertT(e, Rad(latitude)), n);
            double theta = n * Rad(longitude - LambertLonF);
            easting = LambertEF + r * Math.Sin(theta);
            northing = LambertNF + rF - r * Math.Cos(theta);
        }

        internal static void FromLambert93(double easting, double northing, out double latitude, out double longitude)
        {
            LambertConstants(out double e, out double n, out double aF, out double rF);
            // dN is measured from the cone's apex, so the radius r is Sqrt(dE² + dN²) and the
            // angle is Atan2(dE, dN).
            double dE = easting - LambertEF, dN = rF - (northing - LambertNF);
            double r = Math.Sqrt(dE * dE + dN * dN);
            double t = Math.Pow(r / aF, 1 / n);
            // Starts from the spherical latitude and iterates to 1e-12 radians, since the latitude
            // appears on both sides of the formula.
            double phi = Math.PI / 2 - 2 * Math.Atan(t), previous;
            do
            {
                previous = phi;
                phi = Math.PI / 2 - 2 * Math.Atan(t * Math.Pow((1 - e * Math.Sin(phi)) / (1 + e * Math.Sin(phi)), e / 2));
            }
            while (Math.Abs(phi - previous) > 1e-12);
            latitude = Deg(phi);
            longitude = LambertLonF + Deg(Math.Atan2(dE, dN) / n);
        }
        #endregion

        #region Grid references
        private const string Letters = "ABCDEFGHJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// The two letters of the 100 km square of the British National Grid.
        /// </summary>
        internal static string BritishSquare(double easting, double northing)
        {
            // For 651409 E, 313177 N: e100k is 6 and n100k is 3. The first letter is 16 - 1 + 3 =
            // 18, which is T; the second is 80 % 25 + 1 = 6, which is G; together TG.
            int e100k = (int)Math.Floor(easting / 100000), n100k = (int)Math.Floor(northing / 100000);
            int first = (19 - n100k) - (19 - n100k) % 5 + (e100k + 10) / 5;
            int second = (19 - n100k) * 5 % 25 + e100k % 5;
            return Letters.Substring(first, 1) + Letters.Substring(second, 1);
        }

        /// <summary>
        /// The letter of the 100 km square of the Irish Grid.
        /// </summary>
        internal static string IrishSquare(double easting, double northing)
        {
            // For 315900 E, 234600 N: (4 - 2) * 5 + 3 = 13, the letter O.
            int e100k = (int)Math.Floor(easting / 100000), n100k = (int)Math.Floor(northing / 100000);
            return Letters.Substring((4 - n100k) * 5 + e100k, 1);
        }

        /// <summary>
        /// Reads a grid reference such as "TG 51409 13177" (British, two letters), "O 159 346"
        /// (Irish, one letter) or "651409 313177" (all figures). The figures of a lettered
        /// reference are split in two halves, each taken to the south-west corner at its precision.
        /// </summary>
        internal static void ParseGridReference(string reference, int letterCount, out double easting, out double northing)
        {
            // Letters exclude I. One or two runs of figures may be split by spaces or commas, and
            // each run may carry a decimal part.
            var match = Regex.Match(reference.Trim().ToUpperInvariant(), @"^([A-HJ-Z]*)\s*(\d+(?:\.\d+)?)[\s,]*(\d+(?:\.\d+)?)?$");
            string square = match.Groups[1].Value;
            if (!match.Success || (square.Length != 0 && square.Length != letterCount))
                throw new FormatException("Not a grid reference: " + reference);

            string first = match.Groups[2].Value, second = match.Groups[3].Value;
            // A single run must have even length and no point; "5140913177" splits into 51409 and
            // 13177.
            if (!match.Groups[3].Success)
            {
                if (first.Length % 2 != 0 || first.Contains("."))
                    throw new FormatException("Not a grid reference: " + reference);
                second = first.Substring(first.Length / 2);
                first = first.Substring(0, first.Length / 2);
            }
            easting = double.Parse(first, System.Globalization.CultureInfo.InvariantCulture);
            northing = double.Parse(second, System.Globalization.CultureInfo.InvariantCulture);
            // An all-figure reference is already in metres and needs no scale or square offset.
            if (square.Length == 0)
                return;
            // Both halves must have the same number of whole figures, at most five, since five
            // figures reach 1 m inside a 100 km square.
            if (first.Split('.')[0].Length != second.Split('.')[0].Length || first.Split('.')[0].Length > 5)
                throw new FormatException("Not a grid reference: " + reference);

            // Three figures scale by 100, so 159 becomes 15900 m, the south-west corner of its 100
            // m square.
            double scale = Math.Pow(10, 5 - first.Split('.')[0].Length);
            easting *= scale;
            northing *= scale;
            int l1 = Letters.IndexOf(square[0]);
            if (letterCount == 1)
            {
                // O is index 13: 3 * 100 km east and (4 - 2) * 100 km north, giving 315900 E,
                // 234600 N for "O 159 346".
                easting += l1 % 5 * 100000;
                northing += (4 - l1 / 5) * 100000;
            }
            else
            {
                int l2 = Letters.IndexOf(square[1]);
                // For TG, indices 18 and 6: the easting gains (1 * 5 + 1) * 100 km = 600 km, and
                // the northing gains (19 - 15 - 1) * 100 km = 300 km.
                easting += ((l1 - 2) % 5 * 5 + l2 % 5) * 100000;
                northing += (19 - l1 / 5 * 5 - l2 / 5) * 100000;
            }
        }
        #endregion
    }
}
