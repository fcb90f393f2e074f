namespace OMN3.ViewModels
{
    /// <summary>
    /// The messages the main page's content is sent.
    /// </summary>
    public static class MainPage_Content
    {
        /// <summary>
        /// A map layer to show on the map; its argument is the layer's coverage.
        /// </summary>
        public const string SelectedLayer = "SelectedLayer";
    }
}
