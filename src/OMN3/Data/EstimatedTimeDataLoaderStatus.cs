namespace OMN3.Data
{
    /// <summary>
    /// What a read of the local tables loads.
    /// </summary>
    public enum EstimatedTimeDataLoaderStatus
    {
        EstimatedTimesLoaded
    }
}
