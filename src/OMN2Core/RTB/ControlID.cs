namespace OMN2Core.RTB
{
    /// <summary>
    /// The panel control that is open beside the map.
    /// </summary>
    public enum ControlID
    {
        None,
        Normal,
        Quick,
        Textbox,
        BlackScreen
    }
}
