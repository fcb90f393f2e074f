namespace OMN3.ViewModels
{
    /// <summary>
    /// Goes to a place found.
    /// </summary>
    public delegate void GotoDelegate(RowPlace place);
}
