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

        /// <summary>
        /// A point at x, y, which are its longitude and latitude too where the point is one of a
        /// longitude and latitude grid.
        /// </summary>
        public OPoint(double x, double y) : this((float)x, (float)y, 0, 0)
        {
            Longitude = x;
            Latitude = y;
        }

        /// <summary>
        /// A tile's column and row at a level of detail.
        /// </summary>
        public OPoint(long x, long y, int levelOfDetail) : this(x, y, 0, levelOfDetail)
        {
        }

        public float X { [MethodImpl(MethodImplOptions.NoInlining)] get => _skPoint.X; [MethodImpl(MethodImplOptions.NoInlining)] set => _skPoint.X = value; }
        public float Y { [MethodImpl(MethodImplOptions.NoInlining)] get => _skPoint.Y; [MethodImpl(MethodImplOptions.NoInlining)] set => _skPoint.Y = value; }

        public SKPoint Point => _skPoint;

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// The point's pixel on the whole map at its level of detail.
        /// </summary>
        public double Px { get; set; }
        public double Py { get; set; }

        /// <summary>
        /// The value a grid holds at the point.
        /// </summary>
        public double Value { get; set; }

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
