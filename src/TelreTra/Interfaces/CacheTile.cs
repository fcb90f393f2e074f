using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace TelreTra.Interfaces
{
    /// <summary>
    /// Tile cache entry keyed by its quad string.
    /// </summary>
    public class CacheTile
    {
        public SKImage Image;
        public string Quad;
        public EnumStatus Status;
        /// <summary>
        /// Null means it has not been checked yet, as opposed to a known true or false.
        /// </summary>
        public bool? TileExists;
        public bool? CanAccessTile;
    }
}
