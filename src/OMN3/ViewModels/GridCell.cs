namespace OMN3.ViewModels
{
    /// <summary>
    /// The grid cell of a position; empty when there is no position.
    /// </summary>
    public class GridCell
    {
        public GridCell(double? aLatitude, double? aLongitude)
        {
            if (aLatitude.HasValue && aLongitude.HasValue)
                CenterLocation = new GridReference(aLatitude.Value, aLongitude.Value);
        }

        public bool IsEmpty => CenterLocation == null;

        public GridReference CenterLocation { get; }
    }
}
