/*
 * Describes a rectangle of map points as a float SKRect tagged with a map type, a level of detail
 * and a version. It can be built from bottom-left and top-right points, from a centre and size, or
 * from four edges, and its edges can be moved singly or together. Corners come back as OPoint
 * values carrying the tag, and save writes two corners, then the version.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace TelreTra.OGrids
{
    public struct OPointRect
    {
        SKRect _skRect;
        int _version;

        /// <summary>
        /// Both are set only in the constructors and copied into each corner point.
        /// </summary>
        public readonly int MapTypeId { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public readonly int LevelOfDetail { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Write-only; the value is read back only by save, and -1 is the constructors' default.
        /// </summary>
        public int Version { [MethodImpl(MethodImplOptions.NoInlining)] set => _version = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OPointRect(OPoint bl, OPoint tr, int version = -1)
        {
            // Left and right come from the points' X values, top from tr.Y and bottom from bl.Y.
            _skRect = new SKRect(bl.X, tr.Y, tr.X, bl.Y);
            MapTypeId = bl.MapTypeId;
            LevelOfDetail = bl.LevelOfDetail;
            _version = version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OPointRect(OPoint centre, int width, int height, int version = -1)
        {
            // Integer division and the remainder set the offset: with centre.X 10, width 4 gives
            // left 10 - 2 + 0 - 1 = 7 and right 11, while width 5 gives left 8 and right 13.
            _skRect = SKRect.Create(centre.X - width / 2 + (width % 2) - 1,
                                    centre.Y - height / 2 + (height % 2) - 1,
                                    width, height);
            MapTypeId = centre.MapTypeId;
            LevelOfDetail = centre.LevelOfDetail;
            _version = version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OPointRect(float left, float top, float right, float bottom, int mapTypeId,
                          int levelOfDetail, int version = -1)
        {
            _skRect = new SKRect(left, top, right, bottom);
            MapTypeId = mapTypeId;
            LevelOfDetail = levelOfDetail;
            _version = version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(float aX, float aY)
        {
            // Each setter keeps the edges not yet moved, so shifting all four by the same amount
            // translates the rectangle: left 0, top 0, right 10, bottom 5 moved by 3, 2 becomes 3,
            // 2, 13, 7.
            Left = _skRect.Left + aX;
            Right = _skRect.Right + aX;
            Top = _skRect.Top + aY;
            Bottom = _skRect.Bottom + aY;
        }

        /// <summary>
        /// Each edge setter rebuilds the rectangle keeping the other three edges: with left 0 and
        /// right 10, setting Left to 2 gives width 8, so right stays 10.
        /// </summary>
        public float Left { [MethodImpl(MethodImplOptions.NoInlining)] set => _skRect = SKRect.Create(value, _skRect.Top, _skRect.Right - value, _skRect.Bottom - _skRect.Top); }
        public float Right { [MethodImpl(MethodImplOptions.NoInlining)] set => _skRect = SKRect.Create(_skRect.Left, _skRect.Top, value - _skRect.Left, _skRect.Bottom - _skRect.Top); }
        public float Top { [MethodImpl(MethodImplOptions.NoInlining)] set => _skRect = SKRect.Create(_skRect.Left, value, _skRect.Right - _skRect.Left, _skRect.Bottom - value); }
        public float Bottom { [MethodImpl(MethodImplOptions.NoInlining)] set => _skRect = SKRect.Create(_skRect.Left, _skRect.Top, _skRect.Right - _skRect.Left, value - _skRect.Top); }
        public OPoint BL { [MethodImpl(MethodImplOptions.NoInlining)] get => new OPoint(_skRect.Left, _skRect.Bottom, MapTypeId, LevelOfDetail); }
        public OPoint TR { [MethodImpl(MethodImplOptions.NoInlining)] get => new OPoint(_skRect.Right, _skRect.Top, MapTypeId, LevelOfDetail); }

        public OPoint BR { [MethodImpl(MethodImplOptions.NoInlining)] get => new OPoint(_skRect.Right, _skRect.Bottom, MapTypeId, LevelOfDetail); }
        public OPoint TL { [MethodImpl(MethodImplOptions.NoInlining)] get => new OPoint(_skRect.Left, _skRect.Top, MapTypeId, LevelOfDetail); }

        /// <summary>
        /// The corners clockwise from the top left, each also read as a longitude and latitude.
        /// </summary>
        public OPoint Point1 => new OPoint(_skRect.Left, _skRect.Top);
        public OPoint Point2 => new OPoint(_skRect.Right, _skRect.Top);
        public OPoint Point3 => new OPoint(_skRect.Right, _skRect.Bottom);
        public OPoint Point4 => new OPoint(_skRect.Left, _skRect.Bottom);

        public float Width { [MethodImpl(MethodImplOptions.NoInlining)] get => (_skRect.Right - _skRect.Left); }
        public float Height { [MethodImpl(MethodImplOptions.NoInlining)] get => (_skRect.Bottom - _skRect.Top); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void save(BinaryWriter w)
        {
            // Each corner writes four 4-byte values, so a record is 36 bytes with the version.
            BL.Save(w);
            TR.Save(w);
            w.Write(_version);
        }
    }
}
