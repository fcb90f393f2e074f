namespace Melvatra_conversion_Tool
{
    /// <summary>
    /// Index tables of a legacy map package, written after its header.
    /// </summary>
    public class Indices
    {
    }
}
