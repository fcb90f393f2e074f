namespace OMN3.Services
{
    /// <summary>
    /// The store of the maps' geographic data, in Geo's folder.
    /// </summary>
    public class MapGeoStore
    {
        public string Folder => Geo.Directory;
    }
}
