namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// The element a grid point saves itself to.
    /// </summary>
    public class GPElement : IGPElement
    {
        public enGridType grid { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public double x { get; set; }
        public double y { get; set; }
    }
}
