using System;
using TelreTra.Helpers;

namespace OMN2.Search
{
    public class UTMSearch
    {
        /// <summary>
        /// The position of a latitude and longitude written in one of CoordinateParser's patterns:
        /// with N, S, E and W the letters give the hemispheres, else the degrees' signs do.
        /// </summary>
        public Measurement convert(string aText)
        {
            var text = (aText ?? "").Trim();
            Coordinate coordinate;
            try
            {
                coordinate = CoordinateParser.Parse(text);
            }
            catch (FormatException)
            {
                return new Measurement();
            }

            var letters = text.Length > 0 && char.IsLetter(text[0]);
            return new Measurement
            {
                Latitude = Degrees(coordinate.LatitudDegrees, coordinate.LatitudMinutes, coordinate.LatitudSeconds,
                    letters ? coordinate.LatLocation == LatitudLocation.South : coordinate.LatitudDegrees < 0),
                Longitude = Degrees(coordinate.LongitudDegrees, coordinate.LongitudMinutes, coordinate.LongitudSeconds,
                    letters ? coordinate.LonLocation == LongitudLocation.West : coordinate.LongitudDegrees < 0)
            };
        }

        private static double Degrees(double aDegrees, double aMinutes, double aSeconds, bool aNegative)
        {
            var degrees = Math.Abs(aDegrees) + aMinutes / 60 + aSeconds / 3600;
            return aNegative ? -degrees : degrees;
        }
    }
}
