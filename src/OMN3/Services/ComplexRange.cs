namespace OMN3.Services
{
    /// <summary>
    /// A range of items an icon action applies to.
    /// </summary>
    public class ComplexRange
    {
    }
}
