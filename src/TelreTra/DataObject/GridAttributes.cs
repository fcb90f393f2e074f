using System;
using ALVATIA.Grids.GPs;

namespace TelreTra.DataObject
{
    /// <summary>
    /// The latitudes a map type's grid spans, from its coverage, in rows of its source tiles.
    /// </summary>
    public class GridAttributes
    {
        private readonly GPDatum _datum;

        public GridAttributes(OMN3MapType mapType)
        {
            var coverage = mapType.AlertContourCoverage;
            _datum = mapType.MapDatum;
            MinLatitude = (float)coverage.South;
            MaxLatitude = (float)coverage.North;
            LatitudeOrigin = MinLatitude;
            LatitudeInterval = (MaxLatitude - MinLatitude) / Math.Max(1, mapType.SourceTilesY);
        }

        public float MinLatitude { get; }
        public float MaxLatitude { get; }
        public float LatitudeOrigin { get; }
        public float LatitudeInterval { get; }

        /// <summary>
        /// The datum that fills a box of the grid: the map type's where the box lies within the
        /// grid's latitudes, else none.
        /// </summary>
        public GPDatum FillParameter(float left, float right, float bottom, float top)
        {
            return bottom <= MaxLatitude && top >= MinLatitude ? _datum : GPDatum.None;
        }
    }
}
