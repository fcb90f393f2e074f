/*
 * Declares a rectangle on the map-tile grid, derived from BaseRect. Its edges and size are
 * integers and its corners are typed as MapTilePoint. It can be created empty or from a PixelRect.
 */
using System;
using System.Runtime.CompilerServices;

using ALVATIA.Grids;

namespace TelreTra.Grids
{
    public class MapTileRect : BaseRect
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapTileRect()
        { }

        // this is public for database operations
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapTileRect(PixelRect aPixelRect)
        { }

        /// <summary>
        /// Width and Height are get-only auto-properties, so only a constructor of this class can
        /// give them a value.
        /// </summary>
        public Int32 Width { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Int32 Height { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// The TR and BL corners take MapTilePoint values, which keep the rectangle in tile-grid
        /// units.
        /// </summary>
        public MapTilePoint TR { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public MapTilePoint BL { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Int32 Left { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Int32 Right { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Int32 Top { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Int32 Bottom { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
    }
}
