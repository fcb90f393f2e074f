namespace OMN3.ViewModels
{
    /// <summary>
    /// A map type's grid at a level of detail, as found for a position.
    /// </summary>
    public class MapGrid
    {
        public int MapTypeId { get; set; }
        public string MapName { get; set; }
        public int LevelOfDetail { get; set; }
        public string QuadKey { get; set; }
    }
}
