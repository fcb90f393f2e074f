namespace OMN3.ViewModels
{
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using OMN3.Services.HostedServices.Mapping;
    using TelreTra.Interfaces;
    using TelreTra.Map;
    using Xamarin.Forms;

    public partial class ManageMapsViewModel
    {
        Command commandDownload;
        ObservableCollection<string> packages;

        /// <summary>
        /// Downloads the selected map.
        /// </summary>
        public Command CommandDownload => this.commandDownload ?? (this.commandDownload = new Command(async () => await DownloadAsync()));

        /// <summary>
        /// The map packages received, each with its size.
        /// </summary>
        public ObservableCollection<string> Packages
        {
            get => this.packages;
            private set => SetProperty(ref this.packages, value);
        }

        void LoadPackages()
        {
            Directory.CreateDirectory(App.PackagesFolder);
            Packages = new ObservableCollection<string>(new DirectoryInfo(App.PackagesFolder).GetFiles()
                .OrderBy(f => f.Name).Select(f => $"{f.Name} ({f.Length} bytes)"));
        }

        /// <summary>
        /// Downloads the selected map's tile stores, unless the data folder can't be written (Limited
        /// Mode); once it is in, its map type is among the installed ones and the coverage of the
        /// downloaded maps is shown.
        /// </summary>
        public async Task DownloadAsync()
        {
            if (!(this.SelectedItem is Map map))
            {
                return;
            }

            if (!ApplicationSettingsDir.AccessLevel(App.appDir))
            {
                Message = "Limited Mode: Downloading Maps is disabled.";
                return;
            }

            await App.Resolve<IMyMapsService>().DownloadAsync(map);
            await MapPlugin.SearchForOMapsAsync();
            await App.Resolve<IMyCoverageService>().InitAsync();
            map.CommandDownload.Execute(null);
        }

        /// <summary>
        /// Stops the downloads running and empties the queue.
        /// </summary>
        public Task CancelAsync()
        {
            return App.Resolve<IMyMapsService>().CancelAllDownloadsAsync();
        }

        /// <summary>
        /// Shows or hides the maps of the product.
        /// </summary>
        public async Task ExpandCollapseAsync(Map product)
        {
            var myMaps = App.Resolve<IMyMapsService>();
            await myMaps.ExpandCollapseItemAsync(product);
            this.Items = await myMaps.VisibleMaps();
        }
    }
}
