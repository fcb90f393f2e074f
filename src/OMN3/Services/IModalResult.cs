namespace OMN3.Services
{
    /// <summary>
    /// A page that hands back what the user chose there when it closes; null when nothing was.
    /// </summary>
    public interface IModalResult
    {
        object Result { get; }
    }
}
