namespace OMN3.Utils
{
    /// <summary>
    /// What a touch gesture may do to the map: nothing, pan it, or scale it.
    /// </summary>
    public enum TouchManipulationMode
    {
        None,
        PanOnly,
        IsotropicScale
    }
}
