/*
 * Gives LineStyle and WpStyle extension members: colour properties that wrap the style's byte
 * channels in a StyleColor, and a static SaveAsync that writes the whole style as UTF-8 JSON into
 * its database record. Each colour property builds a new StyleColor on every access; its getter
 * reads the four bytes live, and its setter writes all four back and marks the style Dirty.
 * SaveAsync finds the style's record through the database service, or makes one, and clears Dirty
 * once the update has completed.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ALVATIA.Models;
using Newtonsoft.Json;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using Xamarin.Forms;

namespace OMN3.Extensions
{
    /// <summary>
    /// The colours of the line and waypoint styles, and saving a style to the database as JSON
    /// under its name.
    /// </summary>
    public static class StyleExtensions
    {
        extension(LineStyle aLineStyle)
        {
            // The byte fields go to the int overload of Color.FromRgba, which divides by 255, and
            // ToByte multiplies back and rounds, so LineRed 200 reads as about 0.784 and is
            // written back as 200.
            public StyleColor LineColor => new StyleColor(
                () => Color.FromRgba(aLineStyle.LineRed, aLineStyle.LineGreen, aLineStyle.LineBlue, aLineStyle.LineAlpha),
                c =>
                {
                    aLineStyle.LineRed = StyleColor.ToByte(c.R);
                    aLineStyle.LineGreen = StyleColor.ToByte(c.G);
                    aLineStyle.LineBlue = StyleColor.ToByte(c.B);
                    aLineStyle.LineAlpha = StyleColor.ToByte(c.A);
                    aLineStyle.Dirty = true;
                });

            // Called as LineStyle.SaveAsync(style). If the update throws, Dirty stays true,
            // because it is cleared only after the awaited call returns.
            public static async Task SaveAsync(LineStyle aStyle)
            {
                var databaseService = App.Resolve<IDatabaseService>();
                // A new record gets a fresh Guid as Id and the style's name; a found record keeps
                // its Id and has only its bytes replaced.
                var record = (await databaseService.GetLineStylesAsync(aStyle)).FirstOrDefault()
                             ?? new StyleLineDb { Id = Guid.NewGuid().ToString(), Name = aStyle.Name };
                record.StyleLineBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(aStyle));
                await databaseService.UpdateLineStyleAsync(record);
                aStyle.Dirty = false;
            }
        }

        extension(WpStyle aWpStyle)
        {
            public StyleColor FontColor => new StyleColor(
                () => Color.FromRgba(aWpStyle.TextRed, aWpStyle.TextGreen, aWpStyle.TextBlue, aWpStyle.TextAlpha),
                c =>
                {
                    aWpStyle.TextRed = StyleColor.ToByte(c.R);
                    aWpStyle.TextGreen = StyleColor.ToByte(c.G);
                    aWpStyle.TextBlue = StyleColor.ToByte(c.B);
                    aWpStyle.TextAlpha = StyleColor.ToByte(c.A);
                    aWpStyle.Dirty = true;
                });

            public StyleColor BackgroundColor => new StyleColor(
                () => Color.FromRgba(aWpStyle.BackgroundRed, aWpStyle.BackgroundGreen, aWpStyle.BackgroundBlue, aWpStyle.BackgroundAlpha),
                c =>
                {
                    aWpStyle.BackgroundRed = StyleColor.ToByte(c.R);
                    aWpStyle.BackgroundGreen = StyleColor.ToByte(c.G);
                    aWpStyle.BackgroundBlue = StyleColor.ToByte(c.B);
                    aWpStyle.BackgroundAlpha = StyleColor.ToByte(c.A);
                    aWpStyle.Dirty = true;
                });

            public static async Task SaveAsync(WpStyle aStyle)
            {
                var databaseService = App.Resolve<IDatabaseService>();
                var record = (await databaseService.GetStyleWpDbCollectionAsync(aStyle)).FirstOrDefault()
                             ?? new StyleWpDb { Id = Guid.NewGuid().ToString(), Name = aStyle.Name };
                record.StyleWpBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(aStyle));
                await databaseService.UpdateStyleWpAsync(record);
                aStyle.Dirty = false;
            }
        }
    }
}
