using SkiaSharp;

namespace OMN3.Controls
{
    /// <summary>
    /// The tile bitmaps the map shows: a front and a back buffer, each with a slot a tile, and the
    /// lock that guards them.
    /// </summary>
    public static class MapHelper
    {
        public static readonly object mSaveLockObject = new object();

        public static SKBitmap[,] DisplayTileBitmaps = new SKBitmap[2, MapThreadData.mGridSize * MapThreadData.mGridSize];
    }
}
