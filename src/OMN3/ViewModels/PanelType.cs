namespace OMN3.ViewModels
{
    /// <summary>
    /// What a side panel of the home page shows.
    /// </summary>
    public enum PanelType
    {
        None,
        GridEditor,
        MapManager,
        IconManager,
        SearchManager
    }
}
