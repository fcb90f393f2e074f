/*
 * Describes a rectangle of map tiles as a float SKRect with a map type, level of detail and
 * version that the constructors fix, plus a settable SectionId. It can be made from two tiles,
 * from a centre tile and size, or from four edges, and each edge can be reset while the others
 * stay put. Corners come back as OPoint values or, for top-left and bottom-right, as OTile values.
 */
using System;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace TelreTra.OGrids
{
    // a rectanglur area of map tiles donated by (x1, y1) to (x2, y2) where x2 > = x1 always follows
    public struct OTileRect
    {
        SKRect _skRect;
        int _version;

        public readonly int MapTypeId { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public readonly int LevelOfDetail { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public int Version { [MethodImpl(MethodImplOptions.NoInlining)] set => _version = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OTileRect(OTile bl, OTile tr, int version = -1)
        {
            // The first tile gives left and top and the second gives right and bottom.
            _skRect = new SKRect(bl.X, bl.Y, tr.X, tr.Y);
            MapTypeId = bl.MapTypeId;
            LevelOfDetail = bl.LevelOfDetail;
            _version = version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OTileRect(OTile centre, int width, int height, int version = -1)
        {
            // The remainder is subtracted here: with centre.X 10, width 4 gives left 8 and right
            // 12, and width 5 gives left 10 - 2 - 1 = 7 and right 12.
            _skRect = SKRect.Create(centre.X - width / 2 + (width % 2) * -1,
                                    centre.Y - height / 2 + (height % 2) * -1,
                                    width, height);
            MapTypeId = centre.MapTypeId;
            LevelOfDetail = centre.LevelOfDetail;
            _version = version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OTileRect(float left, float top, float right, float bottom, int mapTypeId,
                         int levelOfDetail, int version = -1)
        {
            _skRect = new SKRect(left, top, right, bottom);
            MapTypeId = mapTypeId;
            LevelOfDetail = levelOfDetail;
            _version = version;
        }

        public float Left { [MethodImpl(MethodImplOptions.NoInlining)] set => _skRect = SKRect.Create(value, _skRect.Top, _skRect.Right - value, _skRect.Bottom - _skRect.Top); }
        public float Right { [MethodImpl(MethodImplOptions.NoInlining)] set => _skRect = SKRect.Create(_skRect.Left, _skRect.Top, value - _skRect.Left, _skRect.Bottom - _skRect.Top); }
        public float Top { [MethodImpl(MethodImplOptions.NoInlining)] set => _skRect = SKRect.Create(_skRect.Left, value, _skRect.Right - _skRect.Left, _skRect.Bottom - value); }
        public float Bottom { [MethodImpl(MethodImplOptions.NoInlining)] set => _skRect = SKRect.Create(_skRect.Left, _skRect.Top, _skRect.Right - _skRect.Left, value - _skRect.Top); }
        /// <summary>
        /// BL is built from the stored bottom edge, which the two-tile constructor takes from tr.Y.
        /// </summary>
        public OPoint BL { [MethodImpl(MethodImplOptions.NoInlining)] get => new OPoint(_skRect.Left, _skRect.Bottom, MapTypeId, LevelOfDetail); }
        public OPoint TR { [MethodImpl(MethodImplOptions.NoInlining)] get => new OPoint(_skRect.Right, _skRect.Top, MapTypeId, LevelOfDetail); }

        public OTile TopLeftTile => new OTile(_skRect.Left, _skRect.Top, MapTypeId, LevelOfDetail);
        public OTile BottomRightTile => new OTile(_skRect.Right, _skRect.Bottom, MapTypeId, LevelOfDetail);

        /// <summary>
        /// The section of the map's index the rectangle is.
        /// </summary>
        public int SectionId { get; set; }

        /// <summary>
        /// Width and Height are right minus left and bottom minus top, so they are negative when an
        /// edge pair is reversed.
        /// </summary>
        public float Width { [MethodImpl(MethodImplOptions.NoInlining)] get => (_skRect.Right - _skRect.Left); }
        public float Height { [MethodImpl(MethodImplOptions.NoInlining)] get => (_skRect.Bottom - _skRect.Top); }
    }
}
