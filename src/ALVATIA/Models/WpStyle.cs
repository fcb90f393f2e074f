/*
 * Holds how a waypoint is drawn: which of icon, name, description and comment to show, the font
 * and size, the text colour, an optional background colour, and flags for route use. It only
 * carries settings; nothing here draws or checks them.
 */
namespace ALVATIA.Models
{
    public class WpStyle
    {
        private const int WaypointMarkerWidth = 50;

        private bool _dirty;
        private byte _backgroundAlpha;
        private byte _backgroundBlue;
        private byte _backgroundGreen;
        private byte _backgroundRed;
        private bool _backgroundUse;
        private string _font;
        private int _fontSize;
        private string _name;
        private bool _showComment;
        private bool _showDescription;
        private bool _showIcon;
        private bool _showName;

        /// <summary>
        /// Stored as a double, unlike FontSize; the built-in Default style uses 1.
        /// </summary>
        private double _size;

        private byte _textAlpha;
        private byte _textBlue;
        private byte _textGreen;
        private byte _textRed;


        /// <summary>
        /// A style built this way has every flag false, every colour byte 0, Size 0, and a null
        /// Font and Name. MelvatraStyleManager's Default style instead sets ShowIcon, ShowName,
        /// Helvetica at 12, Size 1 and TextAlpha 255.
        /// </summary>
        public WpStyle()
        {
        }

        public WpStyle(string aName)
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

        public bool Dirty
        {
            get { return _dirty; }
            set { _dirty = value; }
        }

        public bool ShowIcon
        {
            get { return _showIcon; }
            set { _showIcon = value; }
        }

        public bool ShowName
        {
            get { return _showName; }
            set { _showName = value; }
        }

        public bool ShowDescription
        {
            get { return _showDescription; }
            set { _showDescription = value; }
        }

        public bool ShowComment
        {
            get { return _showComment; }
            set { _showComment = value; }
        }

        public string Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public double Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Each text colour part is a separate byte from 0 to 255, with no packed form such as
        /// LineStyle has.
        /// </summary>
        public byte TextAlpha
        {
            get { return _textAlpha; }
            set { _textAlpha = value; }
        }

        public byte TextRed
        {
            get { return _textRed; }
            set { _textRed = value; }
        }

        public byte TextGreen
        {
            get { return _textGreen; }
            set { _textGreen = value; }
        }

        public byte TextBlue
        {
            get { return _textBlue; }
            set { _textBlue = value; }
        }

        /// <summary>
        /// Kept apart from the background colour bytes, so turning it off leaves the stored colour
        /// in place.
        /// </summary>
        public bool BackgroundUse
        {
            get { return _backgroundUse; }
            set { _backgroundUse = value; }
        }

        public byte BackgroundAlpha
        {
            get { return _backgroundAlpha; }
            set { _backgroundAlpha = value; }
        }

        public byte BackgroundRed
        {
            get { return _backgroundRed; }
            set { _backgroundRed = value; }
        }

        public byte BackgroundGreen
        {
            get { return _backgroundGreen; }
            set { _backgroundGreen = value; }
        }

        public byte BackgroundBlue
        {
            get { return _backgroundBlue; }
            set { _backgroundBlue = value; }
        }

        /// <summary>
        /// A route point of this style takes the routing line style of its route.
        /// </summary>
        public bool AutomaticLineStyle { get; set; }

        /// <summary>
        /// Route points of this style keep it when the route's style is changed.
        /// </summary>
        public bool Immovable { get; set; }

        /// <summary>
        /// How many points use the style, while the most common one is counted.
        /// </summary>
        public int Count { get; set; }

        public override string ToString()
        {
            // Returns an empty string instead of null when no name is set.
            return _name ?? "";
        }
    }
}
