namespace TelreTra.DataObject
{
    /// <summary>
    /// One icon of the icon library: its key, shown name and folder. The image is the IconDb
    /// record of the same Name as IconName, or the icon file of that name.
    /// </summary>
    public class Melvatra
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        public string IconName { get; set; }

        public string DisplayName { get; set; }

        public string CategoryName { get; set; }

        public int Index { get; set; }
    }
}
