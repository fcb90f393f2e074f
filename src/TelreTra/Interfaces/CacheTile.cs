/*
 * Holds one map tile's state: its image, its quad-key string, status flags and the URL parts used
 * to reach it. The tile's column and row are worked out from the quad key.
 */
using SkiaSharp;
using omn3Functions.Shared.Map;

namespace TelreTra.Interfaces
{
    public class CacheTile
    {
        public SKBitmap Image;
        public string Quad;
        public MapTileStatus Status;
        public bool? TileExists;
        public bool? CanAccessTile;

        public MsgStatus CacheState;
        public int mapTypeId;
        public float datumShiftOffSetYAxis;
        public string preUrl;
        public string postUrl;
        public string URL;

        /// <summary>
        /// The tile's column and row at its level.
        /// </summary>
        public int Ix => GoogleMaps.QuadKeyToTileXY(Quad).X;
        /// <summary>
        /// Each read decodes Quad again, so X and Y follow any later change to Quad.
        /// </summary>
        public int Iy => GoogleMaps.QuadKeyToTileXY(Quad).Y;
    }

    public enum MapTileStatus
    {
        Missing,
        Null,
        Valid,
        loaded
    }
}
