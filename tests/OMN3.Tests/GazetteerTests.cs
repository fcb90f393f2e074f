using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TelreTra.Find;
using TelreTra.Helpers;
using Xunit;

namespace OMN3.Tests
{
    public class GazetteerTests
    {
        [Fact]
        public void PlaceFileFindsPlacesByTheFirstLettersOfTheirName()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".places");
            try
            {
                var places = new[]
                {
                    new Place { Name = "Madrid", Lat = 40.4168, Lon = -3.7038 },
                    new Place { Name = "Ávila", Lat = 40.6566, Lon = -4.6818,
                        CustomColumns = new List<CustomColumn> { new CustomColumn { Name = "Col3", Value = "Castilla" } } },
                    new Place { Name = "Avilés", Lat = 43.5547, Lon = -5.9248 },
                    new Place { Name = "Santa Cruz", Lat = 28.4636, Lon = -16.2518 },
                    new Place { Name = "San José", Lat = 36.7667, Lon = -2.1 },
                    new Place { Name = "Li", Lat = 1, Lon = 2 }
                };
                using (var file = new SortedListFile(path))
                    file.Write(places);

                using (var file = new SortedListFile(path))
                {
                    Assert.Equal(new[] { "Madrid" }, file.Search("mad").Select(p => p.Name));
                    var avila = Assert.Single(file.Search("Avila"));
                    Assert.Equal(places[1], avila);
                    Assert.Equal("Castilla", avila.ToFindResult(0).Col3);
                    Assert.Equal(new[] { "Avilés", "Ávila" }, file.Search("Av").Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));
                    Assert.Equal(new[] { "San José" }, file.Search("San Jose").Select(p => p.Name));
                    Assert.Equal(new[] { "Li" }, file.Search("Li").Select(p => p.Name));
                    Assert.Empty(file.Search("Barcelona"));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CoordinateParserReadsEachPatternWhateverTheCulture()
        {
            var culture = CultureInfo.CurrentCulture;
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

                var minutes = CoordinateParser.Parse("40 30.5 -3 15");
                Assert.Equal(30.5, minutes.LatitudMinutes);
                Assert.Equal(15, minutes.LongitudMinutes);

                var seconds = CoordinateParser.Parse("40 30 15.5 3 20 10");
                Assert.Equal(15.5, seconds.LatitudSeconds);
                Assert.Equal(3, seconds.LongitudDegrees);
                Assert.Equal(10, seconds.LongitudSeconds);

                var hemispheres = CoordinateParser.Parse("S 33 51 54.5 E 151 12 36");
                Assert.Equal(LatitudLocation.South, hemispheres.LatLocation);
                Assert.Equal(LongitudLocation.East, hemispheres.LonLocation);
                Assert.Equal(54.5, hemispheres.LatitudSeconds);
                Assert.Equal(151, hemispheres.LongitudDegrees);

                Assert.Throws<FormatException>(() => CoordinateParser.Parse("N 40 30 E 3"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PlacesAreEqualByNameAndPositionWhateverTheirColumns()
        {
            var place = new Place { Name = "Madrid", Lat = 40.4168, Lon = -3.7038 };
            var withColumns = new Place { Name = "Madrid", Lat = 40.4168, Lon = -3.7038,
                CustomColumns = new List<CustomColumn> { new CustomColumn { Name = "Col1", Value = "x" } } };

            Assert.True(place.Equals(withColumns));
            Assert.Equal(place.GetHashCode(), withColumns.GetHashCode());
            Assert.False(place.Equals(new Place { Name = "Madrid", Lat = 40.4168, Lon = -3.7 }));
        }
    }
}
