namespace OMN2Core.RTB
{
    /// <summary>
    /// The four panels around the home page's map: whether each shows, its size, and the part of the
    /// page the map keeps beside it.
    /// </summary>
    public static class RTB
    {
        public static readonly PanelBounds right = new PanelBounds();
        public static readonly PanelBounds main = new PanelBounds();
        public static readonly PanelBounds bot = new PanelBounds();
        public static readonly PanelBounds left = new PanelBounds();

        public class PanelBounds
        {
            public bool controlsVisible;
            public float controlsWidth;
            public float controlsHeight;
            public float controlsYStart;
            public float mapXStart;
            public float mapYStart;
            public float mapWidth;
            public float mapHeight;
        }
    }
}
