/*
 * Check the grid library's conversions: projection between latitude/longitude and the UK and Irish
 * national grids, the datum shift between OSGB36 and WGS84, grid reference parsing,
 * southern-hemisphere UTM, and GD distances with their binary save and load. Most tests go through
 * Convert, which creates an empty point of the target type and lets GPConvert.ConvertTo fill it
 * from the source.
 */
using System;
using System.IO;
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using Xunit;

namespace OMN3.Tests
{
    public class GridsTests
    {
        /// <summary>
        /// ConvertTo takes the target by ref, so the result is read back from target after the
        /// call.
        /// </summary>
        private static T Convert<T>(IGP source) where T : IGP, new()
        {
            IGP target = new T();
            GPConvert.ConvertTo(ref target, source);
            return (T)target;
        }

        [Fact]
        public void OsWorkedExampleConvertsBothWays()
        {
            var latLon = new GPGrid_OSGBLatLon(52, 39, 27.2531, 1, 43, 4.5177);

            // Both directions must agree to 1 mm on the grid and to 1e-8 degrees on the angles.
            var grid = Convert<GPGrid_NatGridUK>(latLon);
            Assert.Equal(651409.903, grid.xValue, 0.001);
            Assert.Equal(313177.270, grid.yValue, 0.001);

            var back = Convert<GPGrid_OSGBLatLon>(new GPGrid_NatGridUK(651409.903, 313177.270));
            Assert.Equal(latLon.latitudeValue, back.latitudeValue, 1e-8);
            Assert.Equal(latLon.longitudeValue, back.longitudeValue, 1e-8);
        }

        [Fact]
        public void DatumShiftMovesOsgb36ToWgs84AndBack()
        {
            var osgb36 = new GPGrid_OSGBLatLon(52, 39, 27.2531, 1, 43, 4.5177, 12.5);

            var wgs84 = Convert<GPGrid_WGS84>(osgb36);
            // 52°39'28.723"N 1°42'57.787"E, within a few metres
            Assert.Equal(52.657979, wgs84.Latitude.Value, 0.00005);
            Assert.Equal(1.716052, wgs84.Longitude.Value, 0.00007);
            // The height of 12.5 passes through the shift unchanged, and converting the WGS84
            // result on to the grid lands within 5 cm of the grid values above, so the shift and
            // its inverse undo each other.
            Assert.Equal(12.5, wgs84.Height);

            var grid = Convert<GPGrid_OSGB>(wgs84);
            Assert.Equal(651409.903, grid.xValue, 0.05);
            Assert.Equal(313177.270, grid.yValue, 0.05);
        }

        [Fact]
        public void GridReferenceParses()
        {
            // Five digits in each direction inside square TG.
            var osgb = Convert<GPGrid_OSGB>(new GPGrid_NatGridUK("TG 51409 13177"));
            Assert.Equal("TG", osgb.squareNameValue);

            // Lower case with three digits in each direction gives 100 m precision: 514 and 131
            // become 51400 and 13100 inside TG, read as 651400 and 313100.
            var coarse = new GPGrid_NatGridUK("tg514131");
            Assert.Equal(651400, coarse.xValue);
            Assert.Equal(313100, coarse.yValue);

            // On the Irish grid, square O with 15904 and 34671 is read as 315904 and 234671.
            var irish = Convert<GPGrid_OSI>(new GPGrid_OSINatGrid("O 15904 34671"));
            Assert.Equal("O", irish.squareNameValue);
            Assert.Equal(315904, irish.xValue);
            Assert.Equal(234671, irish.yValue);

            // Digit groups of unequal length, and an Irish square letter on the UK grid, both
            // raise FormatException.
            Assert.Throws<FormatException>(() => new GPGrid_NatGridUK("TG 5140 131"));
            Assert.Throws<FormatException>(() => new GPGrid_NatGridUK("O 15904 34671"));
        }

        [Fact]
        public void Wgs84GoesToTheIrishGridAndBack()
        {
            // The point at 53.5°N 8°W must fall on 200000, 250000 within 1 mm.
            var origin = Convert<GPGrid_OSINatGrid>(new GPGrid_OSILatLon(53.5, -8));
            Assert.Equal(200000, origin.xValue, 0.001);
            Assert.Equal(250000, origin.yValue, 0.001);

            var dublin = new GPGrid_WGS84 { Latitude = 53.3498, Longitude = -6.2603 };
            var irish = Convert<GPGrid_OSI>(dublin);
            Assert.Equal("O", irish.squareNameValue);

            // The round trip through the Irish grid must return Dublin's position within 1e-6
            // degrees.
            var back = Convert<GPGrid_WGS84>(irish);
            Assert.Equal(53.3498, back.Latitude.Value, 1e-6);
            Assert.Equal(-6.2603, back.Longitude.Value, 1e-6);
        }

        [Fact]
        public void SouthernUtmPointKeepsItsHemisphere()
        {
            // GPGeodesic takes longitude first: 151.2093 east, 33.8688 south. With 6° zones,
            // (151.2093 + 180) / 6 = 55.2, and its whole part plus one gives zone 56.
            IGP sydney = new GPGeodesic(GPDatum.nWGS84, 151.2093, -33.8688);
            var utm = (GPUTM)new GPUTM(GPDatum.nETRS89).ConvertToGeneric(ref sydney);
            Assert.Equal(56, utm.Zone);
            // The hemisphere is read from xValue and is false here, for south; converting back
            // must restore the negative latitude within 1e-7 degrees.
            Assert.False(GPUTM.HemisphereValue(utm.xValue));

            IGP utmPoint = utm;
            var back = (GPGeodesic)new GPGeodesic(GPDatum.nWGS84).ConvertToGeneric(ref utmPoint);
            Assert.Equal(-33.8688, back.yValue, 1e-7);
            Assert.Equal(151.2093, back.xValue, 1e-7);
        }

        [Fact]
        public void GdGivesTheDistanceBetweenGeodesicPoints()
        {
            var oneDegree = new GD(new GP(GPDatum.nWGS84, 0, 0), new GP(GPDatum.nWGS84, 0, 1));
            // One degree of longitude along the equator gives about 111194.9 m; between points on
            // different datums, GD gives -9999.9 instead of a distance.
            Assert.Equal(111194.9, oneDegree.GetDistance3D, 0.1);

            var mixed = new GD(new GP(GPDatum.nWGS84, 0, 0), new GP(GPDatum.nOSGB36, 400000, 100000));
            Assert.Equal(-9999.9, mixed.GetDistance3D);
        }

        [Fact]
        public void GdSavedToAStreamReadsBack()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // Two GDs are written one after the other into one stream and read back in the same
            // order from position 0.
            new GD(new GP(GPDatum.nWGS84, 0, 0), new GP(GPDatum.nWGS84, 0, 1)).CustomSaveToStream(writer);
            new GD(2, GDDistanceUnit.Miles).CustomSaveToStream(writer);

            stream.Position = 0;
            var reader = new BinaryReader(stream);
            var oneDegree = new GD();
            oneDegree.CustomLoadFromStream(reader);
            var twoMiles = new GD();
            twoMiles.CustomLoadFromStream(reader);

            Assert.Equal(111194.9, oneDegree.GetDistance3D, 0.1);
            Assert.Equal("WGS84", oneDegree.GridType);
            // Two miles are 2 × 1609.344 m = 3218.688 m, and the geodesic distance keeps its grid
            // type WGS84.
            Assert.Equal(3218.688, twoMiles.GetDistance3D, 0.001);
        }

        [Fact]
        public void GpFromAGeodesicElementKeepsItsPlaceAtHeightZero()
        {
            // GPGeodesic takes longitude, then latitude; the GP built from its saved element must
            // keep both in place and have height 0.
            var gp = new GP(new GPGeodesic(GPDatum.nWGS84, -1.5, 52.0).Save());

            Assert.Equal(52.0, gp.latitudeDegreesValue);
            Assert.Equal(-1.5, gp.longitudeDegreesValue);
            Assert.Equal(0, gp.height);
        }

        [Fact]
        public void Wgs72PointWithCoordinatesIsGeodesic()
        {
            // The WGS72 datum with coordinates yields the geodesic grid type.
            var gp = new GP(GPDatum.nWGS72, -1.5, 52.0);

            Assert.Equal(enGridType.geodesic, gp.iGridType);
            Assert.Equal(52.0, gp.latitudeDegreesValue);
        }

        [Fact]
        public void ConvertingIntoNoPointCopiesTheSource()
        {
            // With a null target, ConvertTo puts a GPGrid_WGS84 there that keeps the source's
            // latitude, longitude and height.
            IGP copy = null;
            GPConvert.ConvertTo(ref copy, new GPGrid_WGS84 { Latitude = 52.0, Longitude = -1.5, Height = 10 });

            var wgs84 = Assert.IsType<GPGrid_WGS84>(copy);
            Assert.Equal(52.0, wgs84.Latitude);
            Assert.Equal(-1.5, wgs84.Longitude);
            Assert.Equal(10, wgs84.Height);
        }
    }
}
