namespace TelreTra.Find
{
    /// <summary>
    /// How a results column sizes itself: LastColumn fills the width the other columns leave.
    /// </summary>
    public enum AutoSizeMode
    {
        None,
        LastColumn
    }
}
