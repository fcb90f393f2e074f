using OMN3.Abstractions;
using SkiaSharp;
using Xamarin.Forms;

namespace OMN3.Services
{
    /// <summary>
    /// Loads icon images from the icon library's store.
    /// </summary>
    public static class PdfIconExtractor
    {
        /// <summary>
        /// The image kept under the icon's IconName, or null when there is none.
        /// </summary>
        public static SKImage LoadSkiaImage(MelvatraIcon aMelvatraIcon)
        {
            return DependencyService.Get<IDbOps>().FindSKImage("MelvatraIcon", aMelvatraIcon.IconName).Result;
        }
    }
}
