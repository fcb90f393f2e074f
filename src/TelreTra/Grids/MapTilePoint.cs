using System;
using System.Runtime.CompilerServices;

using ALVATIA.Grids;

namespace TelreTra.Grids
{
    /// <summary>
    /// Declares a point on the map-tile grid on top of BasePoint. The coordinate constructor hands
    /// X and Y to the base. The zoom identifier is read back through ZoomID. A further constructor
    /// starts from a PixelPoint.
    /// </summary>
    public class MapTilePoint : BasePoint
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapTilePoint(Double aX, Double aY, Int32 aMapTypeZoomID) : base(aX, aY) 
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapTilePoint() : base()
        { }

        /// <summary>
        /// _MapTypeZoomID is not declared in this class, so ZoomID returns a field inherited from
        /// BasePoint.
        /// </summary>
        public Int32 ZoomID { [MethodImpl(MethodImplOptions.NoInlining)] get => _MapTypeZoomID; }

        // this is public for database operations
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapTilePoint(PixelPoint aPixelPoint) : base()
        { }
    }
}
