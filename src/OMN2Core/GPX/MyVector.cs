/*
 * An immutable pair of doubles set by the constructor; the struct exposes neither value.
 */
namespace OMN2Core.GPX
{
    public struct MyVector
    {
        private readonly double _x;
        private readonly double _y;

        public MyVector(double x, double y)
        {
            _x = x;
            _y = y;
        }
    }
}
