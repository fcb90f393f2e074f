
namespace TelreTra.Services
{
    /// <summary>
    /// Download server settings. Every setter accepts a value and discards it, and no getters
    /// exist, so assigned values cannot be read back through this type.
    /// </summary>
    public class Urls
    {
        private string _files1;
        private string _files2;
        private string _tiles1;
        private string _tiles2;
        private int _maxProcessed;

        public string Files1
        {
            set { }
        }

        public string Files2
        {
            set { }
        }

        public string Tiles1
        {
            set { }
        }

        public string Tiles2
        {
            set { }
        }

        public int MaxProcessed
        {
            set { }
        }
    }  
}
