using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// A drawing colour, made from either a System.Drawing or a Xamarin.Forms colour.
    /// </summary>
    public struct Symbol
    {
        private readonly Color _color;

        public Symbol(Color aColor)
        {
            _color = aColor;
        }

        public static implicit operator Symbol(Color aColor) => new Symbol(aColor);

        public static implicit operator Symbol(System.Drawing.Color aColor) =>
            new Symbol(Color.FromRgba(aColor.R, aColor.G, aColor.B, aColor.A));

        public Color ToColor() => _color;
    }
}
