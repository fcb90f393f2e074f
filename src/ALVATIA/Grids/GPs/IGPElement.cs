namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// A stored grid point: its grid, and either latitude and longitude or x and y.
    /// </summary>
    public interface IGPElement
    {
        enGridType grid { get; }
        double latitude { get; }
        double longitude { get; }
        double x { get; }
        double y { get; }
    }
}
