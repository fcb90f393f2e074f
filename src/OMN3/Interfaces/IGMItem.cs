namespace OMN3.Interfaces
{
    /// <summary>
    /// An item of the GPX manager's tree.
    /// </summary>
    public interface IGMItem
    {
    }
}
