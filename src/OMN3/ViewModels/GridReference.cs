using System;
using omn3Functions.Shared.Map;

namespace OMN3.ViewModels
{
    /// <summary>
    /// A position with its references on the map's tile grid: the tile code at level 15, the cell at
    /// level 8 and the digits of the 1 km tile below the cell.
    /// </summary>
    public class GridReference
    {
        private const int CellLevel = 8;
        private const int FineLevel = 15;

        public GridReference(double aLatitude, double aLongitude)
        {
            latitude_L = aLatitude;
            longitude_L = aLongitude;
            var (x, y) = GoogleMaps.LatLonToPixel(aLatitude, aLongitude, FineLevel);
            OMNRef = GoogleMaps.TileXYToQuadKey((int)Math.Floor(x / 256), (int)Math.Floor(y / 256), FineLevel);
            OMNRef_Cell = OMNRef.Substring(0, CellLevel);
            OMNRef_1km = OMNRef.Substring(CellLevel);
        }

        public double latitude_L { get; }
        public double longitude_L { get; }
        public string OMNRef { get; }
        public string OMNRef_Cell { get; }
        public string OMNRef_1km { get; }
    }
}
