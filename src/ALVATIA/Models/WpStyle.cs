using Newtonsoft.Json;
using TelreTra.Interfaces;

namespace ALVATIA.Models
{
    /// <summary>
    /// Named display style for a waypoint, covering icon, labels, font, text and background colours
    /// and marker size.
    /// </summary>
    public class WpStyle
    {
        /// <summary>
        /// Fixed waypoint marker width.
        /// </summary>
        private const int WaypointMarkerWidth = 50;

        private bool _dirty;
        private byte _backgroundAlpha;
        private byte _backgroundBlue;
        private byte _backgroundGreen;
        private byte _backgroundRed;
        /// <summary>
        /// The background colour applies only when this flag is set.
        /// </summary>
        private bool _backgroundUse;
        private string _font;
        private int _fontSize;
        private string _name;
        private bool _showComment;
        private bool _showDescription;
        private bool _showIcon;
        private bool _showName;

        /// <summary>
        /// Marker size is a double and the setter does not check its range.
        /// </summary>
        private double _size;

        /// <summary>
        /// Text colour channels each range from 0 to 255.
        /// </summary>
        private byte _textAlpha;
        private byte _textBlue;
        private byte _textGreen;
        private byte _textRed;


        public WpStyle()
        {
        }

        public WpStyle(string aName)
        {
        }

        public string Name
        {
            set { }
        }

        public bool Dirty
        {
            set { }
        }

        public bool ShowIcon
        {
            set { }
        }

        public bool ShowName
        {
            set { }
        }

        public bool ShowDescription
        {
            set { }
        }

        public bool ShowComment
        {
            set { }
        }

        public string Font
        {
            set { }
        }

        public int FontSize
        {
            set { }
        }

        public double Size
        {
            set { }
        }

        public byte TextAlpha
        {
            set { }
        }

        public byte TextRed
        {
            set { }
        }

        public byte TextGreen
        {
            set { }
        }

        public byte TextBlue
        {
            set { }
        }

        public bool BackgroundUse
        {
            set { }
        }

        public byte BackgroundAlpha
        {
            set { }
        }

        public byte BackgroundRed
        {
            set { }
        }

        public byte BackgroundGreen
        {
            set { }
        }

        public byte BackgroundBlue
        {
            set { }
        }
    }
}
