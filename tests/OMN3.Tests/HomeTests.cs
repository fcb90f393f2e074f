using System;
using System.IO;
using System.Threading.Tasks;
using OMN2.Extensions;
using OMN3.Map;
using OMN3.Models;
using OMN3.Util;
using TelreTra.DataObject;
using Xunit;

namespace OMN3.Tests
{
    [Collection("GPS")]
    public class HomeTests
    {
        /// <summary>
        /// The settings facade writes through its store into the kept settings, so a store read
        /// afresh, as after a restart, has them; the sign-in and file-management rules read them.
        /// </summary>
        [Fact]
        public void SettingsFacadeKeepsItsValues()
        {
            string home = Path.Combine(Path.GetTempPath(), "omn3-home-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);

            Assert.True(StaticSettings.JustLocalFileManagement);
            Assert.False(StaticSettings.IsLoggedIn);
            StaticSettings.UserId = 42;
            StaticSettings.Credentials = new Credential { Email = "walker@example.org", Password = "secret" };
            StaticSettings.CloudFileManagementStatic = true;
            StaticSettings.UnitsDistanceImperial = true;

            var restarted = new StaticSettingsXML();
            Assert.True(restarted.IsLoggedIn());
            Assert.Equal(ALVATIA.Grids.GDDistanceUnit.Miles, restarted.DistanceUnit);
            Assert.True(restarted.UIDUnits.UnitsDistanceImperial);
            Assert.True(StaticSettings.IsLoggedIn);
            Assert.Equal("00000000000000000042", StaticSettings.LongUserId);
            Assert.False(StaticSettings.JustLocalFileManagement);
            Assert.False(StaticSettings.JustCloudFileManagement);
        }

        /// <summary>
        /// A 200 km grid band's outline runs round the band's corners on the national grid, with
        /// nine points up each side.
        /// </summary>
        [Fact]
        public async Task GridBandOutlineRunsRoundItsCorners()
        {
            wgs84Polygon band = await wgs84Utils.Get20Rectangle("193");

            Assert.Equal(44, band.Points.Count);
            // Easting 400000, northing 600000 is near Jedburgh in the Scottish Borders.
            Assert.InRange(band.Points[0].lat, 55.2, 55.4);
            Assert.InRange(band.Points[0].lon, -2.1, -1.9);
            Assert.Equal(band.Points[0].lat, band.Points[43].lat, 6);
        }

        /// <summary>
        /// The status text gives degrees and decimal minutes, keeping the sign of the west or south.
        /// </summary>
        [Fact]
        public void StatusTextShowsDegreesAndMinutes()
        {
            Assert.Equal("-1°15.5'", (-1.2583333).decimalDegrees2degreeMinuteSec().Minutes2F(1));
            Assert.Equal("51°30.0'", 51.5.decimalDegrees2degreeMinuteSec().Minutes2F(1));
        }
    }
}
