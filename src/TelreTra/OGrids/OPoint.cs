using System.IO;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace TelreTra.OGrids
{
    /// <summary>
    /// Value type holding a float position tagged with the map type and level of detail it belongs
    /// to; copies do not share state.
    /// </summary>
    public struct OPoint
    {
        SKPoint _skPoint;

        public readonly int MapTypeId { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public readonly int LevelOfDetail { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OPoint(float x, float y, int mapTypeId, int levelOfDetail)
        {
            _skPoint = new SKPoint(x, y);
            MapTypeId = mapTypeId;
            LevelOfDetail = levelOfDetail;
        }

        public float X { [MethodImpl(MethodImplOptions.NoInlining)] get => _skPoint.X; [MethodImpl(MethodImplOptions.NoInlining)] set => _skPoint.X = value; }
        public float Y { [MethodImpl(MethodImplOptions.NoInlining)] get => _skPoint.Y; [MethodImpl(MethodImplOptions.NoInlining)] set => _skPoint.Y = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckInstantiated()
        {
            if (_skPoint == null) _skPoint = SKPoint.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(BinaryWriter w)
        {
            w.Write(_skPoint.X);
            w.Write(_skPoint.Y);
            w.Write(MapTypeId);
            w.Write(LevelOfDetail);
        }
    }
}
