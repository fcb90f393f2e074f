
/*
 * Holds download server settings as plain read-write properties: two file addresses, two tile
 * addresses and an integer limit. Each setter stores its value without checks, so null addresses
 * and any integer, including zero or negative, are accepted.
 */
namespace TelreTra.Services
{
    /// <summary>
    /// Download server settings.
    /// </summary>
    public class Urls
    {
        private string _files1;
        private string _files2;
        private string _tiles1;
        private string _tiles2;
        /// <summary>
        /// Stays zero until MaxProcessed is set.
        /// </summary>
        private int _maxProcessed;

        public string Files1
        {
            get => _files1;
            set => _files1 = value;
        }

        public string Files2
        {
            get => _files2;
            set => _files2 = value;
        }

        public string Tiles1
        {
            get => _tiles1;
            set => _tiles1 = value;
        }

        public string Tiles2
        {
            get => _tiles2;
            set => _tiles2 = value;
        }

        public int MaxProcessed
        {
            get => _maxProcessed;
            set => _maxProcessed = value;
        }
    }  
}
