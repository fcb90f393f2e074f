/*
 * Drives the find window through the scripted program runner in a temporary home folder: it
 * searches a gazetteer file the test writes and converts grid references. The search test adds a
 * map type first, because its script goes to a found place. Each test reads the runner's text
 * output for labels, list rows and messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using SkiaSharp;
using TelreTra.Find;
using TelreTra.Helpers;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The find window (find:) as a person uses it, in a home folder of the test's own.
    /// </summary>
    public class FindTests : IDisposable
    {
        /// <summary>
        /// A new home for each test object; Dispose deletes it.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-find-" + Guid.NewGuid().ToString("N"));
        private string AppData => Path.Combine(_home, "Library", "Application Support", "OMN3");

        public FindTests()
        {
            Directory.CreateDirectory(AppData);
        }

        public void Dispose()
        {
            Directory.Delete(_home, true);
        }

        [Fact]
        public void SearchFindsPlacesByTheFirstLettersOfTheirNameWithAccentsFolded()
        {
            MapViewTests.AddMapType(AppData, 8, "Plains", SKColors.Blue, SKColors.Yellow);
            // Three places: two whose names start with Ch, one of them accented, and one that
            // doesn't start with Ch.
            var gazetteers = Directory.CreateDirectory(Path.Combine(AppData, "Gazetteers")).FullName;
            using (var file = new SortedListFile(Path.Combine(gazetteers, "Places_GB.places")))
                file.Write(new[]
                {
                    new Place { Name = "Chatham", Lat = 51.38, Lon = 0.527 },
                    new Place { Name = "Château Impney", Lat = 52.27, Lon = -2.136,
                        CustomColumns = new List<CustomColumn> { new CustomColumn { Name = "Col3", Value = "SO 908 635" } } },
                    new Place { Name = "Wantage", Lat = 51.5886, Lon = -1.427 }
                });

            // "ch" is too short to search. "chateau" must find Château through accent folding but
            // not Chatham. Picking row 0 shows the place, btnGoto goes to it, and "zzz" finds
            // nothing.
            var (output, _) = ProgramRunner.Run(_home,
                "find:\ntype txtPlace ch\nshow\ntype txtPlace chateau\nshow\npick PlaceList 0\nshow\ntap btnGoto\ntap navbarButton\n" +
                "type txtPlace zzz\nshow\nquit:\n");

            Assert.Contains("Type at least 3 letters of the name", output);
            var found = output.Substring(output.IndexOf("> type txtPlace chateau"));
            Assert.Contains("[0] Château Impney", found);
            Assert.DoesNotContain("Chatham", found);
            // The custom column's value shows as a label once the place is picked.
            Assert.Contains("Label \"SO 908 635\"", output);
            // Coordinates show to five decimals.
            Assert.Contains("\"52.27000, -2.13600\"", output);
            Assert.Contains("No place matches \"zzz\"", output);
        }

        [Fact]
        public void GridReferenceShowsThePointInTheOtherSystems()
        {
            // The grid reference is typed as two letters and two five-figure numbers.
            var (output, _) = ProgramRunner.Run(_home, "find:\ntap btnGridRef\ntype tbGridRef NN 16667 71285\nshow\nquit:\n");

            // Latitude and longitude come out in invariant form and UTM as whole metres; the
            // ranges below leave room for conversion error.
            var result = Regex.Match(output, @"lblResult ""Lat/Lon (\S+), (\S+); OSGB NN 16667 71285; UTM 30N (\d+) (\d+)""");
            Assert.True(result.Success, output);
            Assert.InRange(double.Parse(result.Groups[1].Value, CultureInfo.InvariantCulture), 56.796, 56.798);
            Assert.InRange(double.Parse(result.Groups[2].Value, CultureInfo.InvariantCulture), -5.005, -5.002);
            Assert.InRange(int.Parse(result.Groups[3].Value), 377550, 377700);
            Assert.InRange(int.Parse(result.Groups[4].Value), 6296500, 6296650);
        }

        [Fact]
        public void MalformedGridReferenceIsRefused()
        {
            // Four figures and then one don't make a grid reference; OK dismisses the message.
            var (output, _) = ProgramRunner.Run(_home, "find:\ntap btnGridRef\ntype tbGridRef NN 1234 5\nOK\nshow\nquit:\n");

            Assert.Contains("\"NN 1234 5\" is not a grid reference", output);
            // The result label stays empty after the refusal.
            Assert.Matches(@"lblResult """"", output);
        }
    }
}
