namespace TelreTra.Interfaces
{
    public enum MsgStatus
    {
        Underway,
        Cached,
        Served
    }

    /// <summary>
    /// A request queued with the map type service, such as "getTile" for the tiles of a map type
    /// around a quadkey.
    /// </summary>
    public class ProjectMessage
    {
        public string queName;
        public MsgStatus msgStatus;
        public int mapTypeId;
        public string Quadkey;
    }

}
