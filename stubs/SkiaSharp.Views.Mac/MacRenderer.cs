// Stand-in for the macOS renderers of SkiaSharp.Views.Forms (SkiaSharp.Views.Forms.Mac). Here the
// SkiaSharp views paint themselves without a platform renderer, so there is none to keep.
namespace SkiaSharp.Views.Mac
{
    public static class MacRenderer
    {
        /// <summary>
        /// Keeps the renderers from being trimmed from a linked build; with no renderers and no
        /// linking here, nothing needs keeping.
        /// </summary>
        public static void PreserveMacRenderer()
        {
        }
    }
}
