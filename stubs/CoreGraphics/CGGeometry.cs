// Stand-in for Xamarin.Mac's CoreGraphics geometry (CGPoint, CGSize, CGRect), which is not served
// here: plain values in points, y counted from the bottom as on macOS.
namespace CoreGraphics
{
    public struct CGPoint
    {
        public CGPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct CGSize
    {
        public CGSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct CGRect
    {
        public CGRect(double x, double y, double width, double height)
        {
            Location = new CGPoint(x, y);
            Size = new CGSize(width, height);
        }

        public CGPoint Location { get; set; }

        public CGSize Size { get; set; }

        public double X => Location.X;

        public double Y => Location.Y;

        public double Width => Size.Width;

        public double Height => Size.Height;
    }
}
