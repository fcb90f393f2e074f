using System.Linq;
using System.Threading.Tasks;
using OMN3.Resources;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Asks for the name of a new top-level GPX file.
    /// </summary>
    public class AddGMItemViewModel
    {
        /// <summary>
        /// A name no top-level file has; null when the person cancels.
        /// </summary>
        public async Task<string> GetNewGpxNameAsync()
        {
            while (true)
            {
                var name = await App.RequestInputAsync(AppResources.InputName, AppResources.NewGPXTitle, AppResources.OK, AppResources.NewGPX);
                if (string.IsNullOrEmpty(name) || !Globals.GPXFiles.Any(x => x.Name == name))
                    return name;
                await App.AlertAsync(AppResources.AlertExistWPName);
            }
        }
    }
}
