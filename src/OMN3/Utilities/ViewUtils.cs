namespace OMN3.Utilities
{
    /// <summary>
    /// The state of the main view that the settings pages read.
    /// </summary>
    public static class ViewUtils
    {
        public static MainViewState main { get; } = new MainViewState();
    }

    /// <summary>
    /// The main view's settings.
    /// </summary>
    public class MainViewState
    {
        public OMN2.View.EditMode EditMode { get; set; }
    }
}
