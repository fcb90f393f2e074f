namespace OMN3.ViewModels
{
    /// <summary>
    /// What a find searches for.
    /// </summary>
    public enum FindPlaceFilter
    {
        Places,
        Postcodes,
        Roads
    }
}
