namespace ALVATIA.Map
{
    /// <summary>
    /// The kinds of GPX point.
    /// </summary>
    public enum BaseTypesGPX
    {
        wpt,
        rtept,
        trkpt
    }
}
