using System;
using System.IO;
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using Xunit;

namespace OMN3.Tests
{
    public class GridsTests
    {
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
            Assert.Equal(12.5, wgs84.Height);

            var grid = Convert<GPGrid_OSGB>(wgs84);
            Assert.Equal(651409.903, grid.xValue, 0.05);
            Assert.Equal(313177.270, grid.yValue, 0.05);
        }

        [Fact]
        public void GridReferenceParsesAndFormats()
        {
            var osgb = Convert<GPGrid_OSGB>(new GPGrid_NatGridUK("TG 51409 13177"));
            Assert.Equal("TG", osgb.squareNameValue);
            osgb.BuildCoordinateString();
            Assert.Equal("651409 313177", osgb.stringCoordinateValue);

            var coarse = new GPGrid_NatGridUK("tg514131");
            Assert.Equal(651400, coarse.xValue);
            Assert.Equal(313100, coarse.yValue);

            var irish = Convert<GPGrid_OSI>(new GPGrid_OSINatGrid("O 15904 34671"));
            Assert.Equal("O", irish.squareNameValue);
            Assert.Equal(315904, irish.xValue);
            Assert.Equal(234671, irish.yValue);

            Assert.Throws<FormatException>(() => new GPGrid_NatGridUK("TG 5140 131"));
            Assert.Throws<FormatException>(() => new GPGrid_NatGridUK("O 15904 34671"));
        }

        [Fact]
        public void Wgs84GoesToTheIrishGridAndBack()
        {
            var origin = Convert<GPGrid_OSINatGrid>(new GPGrid_OSILatLon(53.5, -8));
            Assert.Equal(200000, origin.xValue, 0.001);
            Assert.Equal(250000, origin.yValue, 0.001);

            var dublin = new GPGrid_WGS84 { Latitude = 53.3498, Longitude = -6.2603 };
            var irish = Convert<GPGrid_OSI>(dublin);
            Assert.Equal("O", irish.squareNameValue);

            var back = Convert<GPGrid_WGS84>(irish);
            Assert.Equal(53.3498, back.Latitude.Value, 1e-6);
            Assert.Equal(-6.2603, back.Longitude.Value, 1e-6);
        }

        [Fact]
        public void GpConvertsToUtmAndBritishGridAndBack()
        {
            var gp = new GP(GPDatum.nWGS84, -1.5, 52.5);

            gp.ConvertTo(GPDatum.nETRS89);
            Assert.Equal(enGridType.UTM, gp.iGridType);
            Assert.Equal(30, (int)(gp.xValue / 1000000));
            Assert.True(gp.yValue > 5800000 && gp.yValue < 5830000);

            gp.ConvertTo(GPDatum.nOSGB36);
            Assert.Equal(GPDatum.nOSGB36, gp.Datum());
            var viaGrids = Convert<GPGrid_NatGridUK>(new GPGrid_WGS84 { Latitude = 52.5, Longitude = -1.5 });
            Assert.Equal(viaGrids.xValue, gp.xValue, 0.001);
            Assert.Equal(viaGrids.yValue, gp.yValue, 0.001);

            gp.ConvertTo(GPDatum.nWGS84);
            Assert.Equal(52.5, gp.latitudeDegreesValue, 1e-6);
            Assert.Equal(-1.5, gp.longitudeDegreesValue, 1e-6);
        }

        [Fact]
        public void SouthernUtmPointKeepsItsHemisphere()
        {
            IGP sydney = new GPGeodesic(GPDatum.nWGS84, 151.2093, -33.8688);
            var utm = (GPUTM)new GPUTM(GPDatum.nETRS89).ConvertToGeneric(ref sydney);
            Assert.Equal(56, utm.Zone);
            Assert.False(GPUTM.HemisphereValue(utm.xValue));

            IGP utmPoint = utm;
            var back = (GPGeodesic)new GPGeodesic(GPDatum.nWGS84).ConvertToGeneric(ref utmPoint);
            Assert.Equal(-33.8688, back.yValue, 1e-7);
            Assert.Equal(151.2093, back.xValue, 1e-7);
        }

        [Fact]
        public void Lambert93OriginAndBack()
        {
            IGP origin = new GPGeodesic(GPDatum.nWGS84, 3, 46.5);
            var lambert = (GPGrid_Lambert93)new GPGrid_Lambert93().ConvertToGeneric(ref origin);
            Assert.Equal(700000, lambert.xValue, 0.001);
            Assert.Equal(6600000, lambert.yValue, 0.001);

            IGP paris = new GPGeodesic(GPDatum.nWGS84, 2.3499, 48.8530);
            IGP projected = new GPGrid_Lambert93().ConvertToGeneric(ref paris);
            var back = (GPGeodesic)new GPGeodesic(GPDatum.nWGS84).ConvertToGeneric(ref projected);
            Assert.Equal(48.8530, back.yValue, 1e-8);
            Assert.Equal(2.3499, back.xValue, 1e-8);
        }

        [Fact]
        public void GdGivesTheDistanceBetweenGeodesicPoints()
        {
            var oneDegree = new GD(new GP(GPDatum.nWGS84, 0, 0), new GP(GPDatum.nWGS84, 0, 1));
            Assert.Equal(111194.9, oneDegree.GetDistance3D, 0.1);

            var mixed = new GD(new GP(GPDatum.nWGS84, 0, 0), new GP(GPDatum.nOSGB36, 400000, 100000));
            Assert.Equal(-9999.9, mixed.GetDistance3D);
        }

        [Fact]
        public void GbbSavesAndLoads()
        {
            var gbb = new GBB();
            gbb.GPRects.Add(Tuple.Create(new GP(GPDatum.nWGS84, -1.5, 52.5), new GP(GPDatum.nOSGB36, 651409.903, 313177.27)));
            var utm = new GP(GPDatum.nWGS84, 151.2, -33.9);
            utm.ConvertTo(GPDatum.nETRS89);
            gbb.GPRects.Add(Tuple.Create(utm, new GP(GPDatum.nWGS84, 2, 3)));
            string file = Path.GetTempFileName();

            gbb.SaveToFile(file);
            var loaded = new GBB(file);

            Assert.Equal(2, loaded.GPRects.Count);
            Assert.Equal(GPDatum.nOSGB36, loaded.GPRects[0].Item2.Datum());
            Assert.Equal(313177.27, loaded.GPRects[0].Item2.yValue);
            Assert.Equal(52.5, loaded.GPRects[0].Item1.latitudeDegreesValue);
            Assert.Equal(utm.xValue, loaded.GPRects[1].Item1.xValue);
            Assert.Equal(-33.9, loaded.GPRects[1].Item1.latitudeDegreesValue, 1e-7);
            File.Delete(file);
        }

        [Fact]
        public void RectangleFromCentreSpansItsSizeInMetres()
        {
            var rect = new BaseRect(new BasePoint(0.01, 0.9, 12), 2000, 1000);

            var bl = BasePoint.convertLatLongToMetersRD(rect.bl);
            var tr = BasePoint.convertLatLongToMetersRD(rect.tr);
            Assert.Equal(2000, tr.x - bl.x, 1e-6);
            Assert.Equal(1000, tr.y - bl.y, 1e-6);
            Assert.Equal(0.01, (rect.bl.longitudeRadians + rect.tr.longitudeRadians) / 2, 1e-12);
        }
    }
}
