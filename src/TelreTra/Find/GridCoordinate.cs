namespace TelreTra.Find
{
    /// <summary>
    /// An easting and northing in metres on a national grid.
    /// </summary>
    public struct GridCoordinate
    {
        public GridCoordinate(double aEasting, double aNorthing)
        {
            Easting = aEasting;
            Northing = aNorthing;
        }

        public double Easting { get; }

        public double Northing { get; }
    }
}
