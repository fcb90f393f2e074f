/*
 * Checks that the coordinate parser reads decimal degrees, degrees and minutes, degrees, minutes
 * and seconds, and hemisphere letters while the current culture uses a comma as its decimal
 * separator. The test swaps the current culture and puts it back in finally, so the tests that run
 * after it see the culture as it was.
 */
using System;
using System.Globalization;
using TelreTra.Helpers;
using Xunit;

namespace OMN3.Tests
{
    public class GazetteerTests
    {
        [Fact]
        public void CoordinateParserReadsEachPatternWhateverTheCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // A clone of the invariant culture with comma and point swapped, so a parse that
            // followed the current culture would misread 40.5.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                var decimalDegrees = CoordinateParser.Parse("40.5 -3.25");
                Assert.Equal(40.5, decimalDegrees.LatitudDegrees);
                Assert.Equal(-3.25, decimalDegrees.LongitudDegrees);
                Assert.Equal(LatitudLocation.North, decimalDegrees.LatLocation);

                // Four numbers are read as degrees and minutes for each half.
                var minutes = CoordinateParser.Parse("40 30.5 -3 15");
                Assert.Equal(30.5, minutes.LatitudMinutes);
                Assert.Equal(15, minutes.LongitudMinutes);

                // Six numbers are read as degrees, minutes and seconds for each half.
                var seconds = CoordinateParser.Parse("40 30 15.5 3 20 10");
                Assert.Equal(15.5, seconds.LatitudSeconds);
                Assert.Equal(3, seconds.LongitudDegrees);
                Assert.Equal(10, seconds.LongitudSeconds);

                var hemispheres = CoordinateParser.Parse("S 33 51 54.5 E 151 12 36");
                Assert.Equal(LatitudLocation.South, hemispheres.LatLocation);
                Assert.Equal(LongitudLocation.East, hemispheres.LonLocation);
                Assert.Equal(54.5, hemispheres.LatitudSeconds);
                Assert.Equal(151, hemispheres.LongitudDegrees);

                // A hemisphere letter with a different count of numbers in each half is refused.
                Assert.Throws<FormatException>(() => CoordinateParser.Parse("N 40 30 E 3"));
            }
            finally
            {
                // Restored even when an assertion throws.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
