/*
 * Holds a tile position as a float SKPoint together with a map type and level of detail that are
 * fixed once constructed.
 */
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace TelreTra.OGrids
{
    public struct OTile
    {
        SKPoint _skPoint;

        public readonly int MapTypeId {[MethodImpl(MethodImplOptions.NoInlining)] get;}
        public readonly int LevelOfDetail {[MethodImpl(MethodImplOptions.NoInlining)] get;}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OTile(float x, float y, int mapTypeId, int levelOfDetail)
        {
            _skPoint = new SKPoint(x, y);
            MapTypeId = mapTypeId;
            LevelOfDetail = levelOfDetail;
        }

        /// <summary>
        /// X and Y change the point in place; as OTile is a struct, changing a copy such as
        /// OTileRect.TopLeftTile leaves the source unchanged.
        /// </summary>
        public float X { [MethodImpl(MethodImplOptions.NoInlining)] get => _skPoint.X; [MethodImpl(MethodImplOptions.NoInlining)] set => _skPoint.X = value; }
        public float Y {[MethodImpl(MethodImplOptions.NoInlining)] get => _skPoint.Y; [MethodImpl(MethodImplOptions.NoInlining)] set => _skPoint.Y = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckInstantiated()
        {
            if (_skPoint == null) _skPoint = SKPoint.Empty;
        }
    }
}
