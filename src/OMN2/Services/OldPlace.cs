using SQLite;

namespace OMN2.Services
{
    /// <summary>
    /// A place of the catalogue's database.
    /// </summary>
    public class OldPlace
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public double Lat { get; set; }

        public double Lon { get; set; }
    }
}
