/*
 * Holds how a line is drawn: a name, a colour as four bytes, a width, marker flags and a proximity
 * distance. It also packs the colour into one ARGB integer and unpacks it again.
 */
namespace ALVATIA.Models
{
    public class LineStyle
    {
        private bool _dirty;
        private byte _lineAlpha;
        private byte _lineBlue;
        private byte _lineGreen;
        private byte _lineRed;
        private int _lineWidth;
        private bool _markersArrow;
        private bool _markersTick;
        private string _name;


        public LineStyle()
        {
        }

        public LineStyle(string aName)
        {
            _name = aName;
        }

        /// <summary>
        /// MelvatraStyleManager files the style under the name it has when added, and removes it by
        /// the name it has when removed.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool MarkersTick
        {
            get { return _markersTick; }
            set { _markersTick = value; }
        }

        public bool MarkersArrow
        {
            get { return _markersArrow; }
            set { _markersArrow = value; }
        }

        public byte LineAlpha
        {
            get { return _lineAlpha; }
            set { _lineAlpha = value; }
        }

        public byte LineRed
        {
            get { return _lineRed; }
            set { _lineRed = value; }
        }

        public byte LineGreen
        {
            get { return _lineGreen; }
            set { _lineGreen = value; }
        }

        public byte LineBlue
        {
            get { return _lineBlue; }
            set { _lineBlue = value; }
        }

        public int LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; }
        }

        public bool Dirty
        {
            get { return _dirty; }
            set { _dirty = value; }
        }

        /// <summary>
        /// Whether the style draws over (Top) or under (Bottom) the other lines.
        /// </summary>
        public LineStyleTypes LineStyleType { get; set; }

        /// <summary>
        /// Distance in metres within which a point counts as reached on a line of this style.
        /// </summary>
        public int WpProximityDetail { get; set; }

        /// <summary>
        /// An unnamed style of the given colour, e.g. 0xFF0000FF for opaque blue.
        /// </summary>
        public static LineStyle FromARGB(int aArgb)
        {
            // The name is the colour as eight upper-case hex digits. Each byte cast keeps the low
            // eight bits of the shifted value, so 0x7F00FF00 gives alpha 127, red 0, green 255,
            // blue 0 and the name 7F00FF00.
            return new LineStyle($"{aArgb:X8}")
            {
                LineAlpha = (byte)(aArgb >> 24),
                LineRed = (byte)(aArgb >> 16),
                LineGreen = (byte)(aArgb >> 8),
                LineBlue = (byte)aArgb
            };
        }

        public int ToInt()
        {
            // This reverses FromARGB. An alpha of 128 or more lands in the sign bit and gives a
            // negative int, so FromARGB(v).ToInt() returns v for any v.
            return _lineAlpha << 24 | _lineRed << 16 | _lineGreen << 8 | _lineBlue;
        }

        public override string ToString()
        {
            // Never returns null; a style without a name shows as an empty string.
            return _name ?? "";
        }
    }
}
