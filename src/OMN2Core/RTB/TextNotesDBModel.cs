using Realms;

namespace OMN2Core.RTB
{
    /// <summary>
    /// A note kept in a notes store.
    /// </summary>
    public class TextNotesDBModel : RealmObject
    {
        public int id { get; set; }
        public string text { get; set; }
    }
}
