using System;
using Xamarin.Forms;

namespace OMN3.Extensions
{
    /// <summary>
    /// One colour of a style, read from and written to the style's channel bytes.
    /// </summary>
    public class StyleColor
    {
        private readonly Func<Color> _get;
        private readonly Action<Color> _set;

        public StyleColor(Func<Color> aGet, Action<Color> aSet)
        {
            _get = aGet;
            _set = aSet;
        }

        public void SetFromXFColor(Color aColor)
        {
            _set(aColor);
        }

        /// <summary>
        /// The colour as "#AARRGGBB".
        /// </summary>
        public string GetColorHex()
        {
            return _get().ToHex();
        }

        /// <summary>
        /// Keeps the colour's hex form in the app's properties under aKey.
        /// </summary>
        public void SaveAsHex(string aKey)
        {
            Application.Current.Properties[aKey] = GetColorHex();
        }

        public byte A128R
        {
            get => ToByte(_get().R);
            set { var c = _get(); _set(Color.FromRgba(value, ToByte(c.G), ToByte(c.B), ToByte(c.A))); }
        }

        public byte A128G
        {
            get => ToByte(_get().G);
            set { var c = _get(); _set(Color.FromRgba(ToByte(c.R), value, ToByte(c.B), ToByte(c.A))); }
        }

        public byte A128B
        {
            get => ToByte(_get().B);
            set { var c = _get(); _set(Color.FromRgba(ToByte(c.R), ToByte(c.G), value, ToByte(c.A))); }
        }

        internal static byte ToByte(double aChannel)
        {
            return (byte)Math.Round(aChannel * 255);
        }
    }
}
