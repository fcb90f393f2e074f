using Xamarin.Forms;

namespace OMN3.Controls
{
    /// <summary>
    /// How the stats view draws its tiles: text and container colours, separators and centring.
    /// </summary>
    public class StatsViewStyle
    {
        public Color TitleTextColor { get; set; }
        public Color ValueTextColor { get; set; }
        public Color ContainerColor { get; set; }
        public bool ShowSeperatorLines { get; set; }
        public bool TextCenter { get; set; }
        public int Seperator { get; set; }
        public int CrossSeperator { get; set; }
        public string SeparatorColor { get; set; }
    }
}
