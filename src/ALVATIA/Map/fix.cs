namespace ALVATIA.Map
{
    /// <summary>
    /// The kind of GPS fix of a point (GPX 1.1 fixType).
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute("fixType", Namespace = "http://www.topografix.com/GPX/1/1")]
    public enum fix
    {
        none,
        [System.Xml.Serialization.XmlEnumAttribute("2d")]
        Item2d,
        [System.Xml.Serialization.XmlEnumAttribute("3d")]
        Item3d,
        dgps,
        pps
    }
}
