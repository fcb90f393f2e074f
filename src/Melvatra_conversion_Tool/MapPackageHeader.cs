namespace Melvatra_conversion_Tool
{
    /// <summary>
    /// Header of a legacy map package, written ahead of its indices.
    /// </summary>
    public class MapPackageHeader
    {
    }
}
