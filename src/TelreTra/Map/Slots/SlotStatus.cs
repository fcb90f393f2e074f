namespace TelreTra.Map.Slots
{
    /// <summary>
    /// Whether one tile store of a map is on disk (SUCCESS) or still to be fetched (IN_PROGRESS).
    /// </summary>
    public enum SlotStatus
    {
        IN_PROGRESS,
        SUCCESS
    }
}
