using System.Threading.Tasks;
using ALVATIA.Grids.GPs;
using OMN3.Map;

namespace TelreTra.OGrids
{
    /// <summary>
    /// The grid the tile source's quads are laid on: the national grid of Great Britain, in metres.
    /// </summary>
    public static class OTileSource
    {
        /// <summary>
        /// The WGS84 point of a grid easting and northing.
        /// </summary>
        public static Task<wgs84Pt> OtmToPt(int aEasting, int aNorthing)
        {
            IGP wgs84 = new GPGrid_WGS84();
            GPConvert.ConvertTo(ref wgs84, new GPGrid_NatGridUK(aEasting, aNorthing));
            var point = (GPGrid_WGS84)wgs84;
            return Task.FromResult(new wgs84Pt((point.Longitude ?? 0) * 1000000, (point.Latitude ?? 0) * 1000000));
        }
    }
}
