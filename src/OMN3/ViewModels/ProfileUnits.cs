namespace OMN3.ViewModels
{
    /// <summary>
    /// The units an estimated-time profile's speeds are given in.
    /// </summary>
    public enum ProfileUnits
    {
        Metric,
        Imperial,
        Nautical
    }
}
