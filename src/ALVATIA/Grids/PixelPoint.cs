using System;
using System.Xml.Serialization;
using TelreTra.Grids;

namespace ALVATIA.Grids
{
    /// <summary>
    /// This is a specialised BasePoint indexed on the MTZI - MapType and Tile Zoom ID
    /// MTZI changes whenever the map tile, max zoom level or Cloud Map Type changes.
    /// The X coordinate run in negative direction - check working that reference as the Latitude.
    /// MTZI is duplicated onto each coordinate - this is corrected on functions like PlotTrip.
    /// It is possible to convert the maintained MTZI with a new MTZI with convertMTZI. 
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "pixelpoint", Namespace = "http://www.melvatra.com/GPX/1/1")]

    public class PixelPoint : BasePoint
    {
        public PixelPoint(double aX, double aY, int aMapTypeZoomID) 
            : base(aX, aY, aMapTypeZoomID)
        {
        }

        public PixelPoint() : base()
        {
        }

        public PixelPoint(MapTilePoint mapTile)
        {
            CreatePoint(mapTile);
        }

        private void CreatePoint(MapTilePoint mapTile)
        {
            // Tile coordinates are negated going in, so a tile at x 5 and y 3 becomes longitude -5
            // and latitude -3.
            _latitudeRadians = mapTile.y * -1;
            _longitudeRadians = mapTile.x * -1;
            _MapTypeZoomID = mapTile.ZoomID;
        }

        /// <summary>
        /// This only relabels the zoom ID; the coordinates are not rescaled.
        /// </summary>
        public void ConvertToMTZI(int mtzi)
        {
            _MapTypeZoomID = mtzi;
        }
    }
}
