/*
 * Declares a rectangle type whose state is two public corner points, bl for bottom-left and tr for
 * top-right, plus a private version number. Its constructors take either both corners or a centre
 * with a width and height. It also has members for the four edges, the size, moving by an x and y
 * offset and enlarging by a ratio.
 */
using System;
using System.Runtime.CompilerServices;

using ALVATIA.Grids;

namespace TelreTra.Grids
{
    public class BaseRectangle
    {
        /// <summary>
        /// The corner fields are public, so callers may read and replace them directly.
        /// </summary>
        public Point bl;
        public Point tr;
        private Int32 _version;
        public Int32 Version { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseRectangle()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseRectangle(Point aBL, Point aTR)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseRectangle(Point aCentre, Double aWidth, Double aHeight)
        { }

        public Double Left { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Double Right { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Double Top { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Double Bottom { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Double Width { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Double Height { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(Double aX, Double aY)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Enlarge(Double aRatio)
        { }
    }
}
