namespace TelreTra.Find
{
    /// <summary>
    /// One row of the find results grid; the grid's columns show Col1 to Col3.
    /// </summary>
    public class FindResult
    {
        public int Index { get; set; }

        public string Name { get; set; }

        public double Lat { get; set; }

        public double Lon { get; set; }

        public string Col1 { get; set; }

        public string Col2 { get; set; }

        public string Col3 { get; set; }
    }
}
