namespace TelreTra.DataObject
{
    /// <summary>
    /// The kind of map a map type belongs to.
    /// </summary>
    public class MapTypeCategory
    {
        public int Rotation { get; set; }
    }
}
