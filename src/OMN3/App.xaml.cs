/*
 * Xamarin.Forms application object for the macOS head. Its constructor builds the service
 * container through Startup before anything resolves from it, then loads the theme and the home
 * page. OnStart and OnResume start background work such as the map download queue and route sync.
 * Static helpers give the rest of the program one place to reach the container, alerts and the
 * file picker. View models are resolved lazily and cached per App instance.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using ALVATIA.Map;
using OMN3.Download;
using OMN3.Helpers;
using OMN3.Interfaces;
using OMN3.Services;
using OMN3.Services.HostedServices.Mapping;
using OMN3.Services.HostedServices.Satellite;
using OMN3.Services.Main;
using OMN3.ThemeResources;
using OMN3.ViewModels;
using Plugin.Connectivity;
using Plugin.Geolocator.Abstractions;
using Realms;
using TelreTra.Interfaces;
using Application = Xamarin.Forms.Application;

namespace OMN3
{
    public partial class App
    {
        private CopyFilesViewModel _copyFilesVM;
        private SettingsViewModel _SettingsVM;
        private MainViewModel _mainViewModel;
        private MenuViewModel _MenuViewModel;
        private OpenViewModel _OpenVM;
        private EditWaypointViewModel _editWaypointViewModel;
        private GeolocationViewModel _GeolocationViewModel;
        private string _importPath;

        /// <summary>
        /// The app as the macOS head starts it, with its main-thread dispatcher.
        /// </summary>
        public App(IDispatchOnUIThread dispatcher) : this("appsettings.json")
        {
            // Set only after the chained constructor finishes, so UIDispatcher is still null while
            // Startup.Init, the theme load and the home page are being built.
            UIDispatcher = dispatcher;
        }

        public App(string appsettings)
        {
            // Must come first: it sets Startup.ServiceProvider, which the font manager lookups
            // below, ThemeManager.LoadTheme and every Resolve call depend on.
            Startup.Init(appsettings);

            XLabs.Ioc.Resolver.Resolve<IFontThemeManager>().NeutralFontsFolder = "Fonts/";
            XLabs.Ioc.Resolver.Resolve<IFontThemeManager>().NeutralFontsExtension = @".ttf#";

            // Set before the XAML and pages load, so App.SharedApp already points here while they
            // are built.
            SharedApp = this;
            
            InitializeComponent();

            // Stays hidden until ShowActivityIndicator shows it.
            grSync.IsVisible = false;

            ThemeManager.LoadTheme();
            MainPage = new HomePage { BindingContext = new HomeViewModel() };
        }

        protected override async void OnStart()
        {
            // Checks whether the app's Application Support folder can be read and written; when it
            // can't, the app carries on in Limited Mode after the alert.
            bool standardAccessLevel = ApplicationSettingsDir.AccessLevel(
                Environment.GetEnvironmentVariable("HOME") + "/Library/Application Support/OMN3");

            if (standardAccessLevel == false)
            {
                NSAlert.WithMessage("Limited Mode", "Continue", null, null,
                    "Downloading Maps is disabled.\n" +
                    Environment
                        .NewLine + @"Please enable Read/Write in Finder -> Get Info for actual macOS mode.").RunModal();
            }

            StartSideLoad();
            // Not awaited, so it runs alongside the steps below.
            _ = StartAccountAsync();

            await MapPlugin.SearchForOMapsAsync();

            EtrexMode.EtrexImportExport etrexImportExport = new EtrexMode.EtrexImportExport();

            // The eTrex check comes only after this five-second wait, and SetValuesFromETRexDevice
            // runs only when a device is then found connected.
            await Task.Delay(TimeSpan.FromSeconds(5));

            if (etrexImportExport.ConnectedEtrexDevice())
            {
                etrexImportExport.SetValuesFromETRexDevice();
            }
            
            // ProcessNextMap downloads queued files one after another with blocking calls, so it
            // runs on the thread pool rather than on the UI thread.
            Task.Run((() => MapsHelper.ProcessNextMap()));

            new SyncRouteManager();
        }

        protected override void OnSleep()
        {
        }

        protected override async void OnResume()
        {
            // Does nothing on resume when offline; when online, cloud sync is awaited before the
            // download queue and route sync start again.
            if (CrossConnectivity.Current.IsConnected)
            {
                await RealmSetup.StartSynchingWithCloudAsync();

                Task.Run((() => MapsHelper.ProcessNextMap()));

                new SyncRouteManager();
            }
        }

        public static App SharedApp { get; private set; }

        public static IDispatchOnUIThread UIDispatcher { get; private set; }

        public static double StatusBarHeight { get; set; }

        public static double BottomBarHeight { get; set; }

        /// <summary>
        /// The name under which the analytics record what the person does in the windows.
        /// </summary>
        public const string UIInteraction = "UI Interaction";

        /// <summary>
        /// The app's data folder.
        /// </summary>
        public static string appDir => Xamarin.Essentials.FileSystem.AppDataDirectory;

        /// <summary>
        /// The app's database: in its data folder, or, in Limited Mode when that folder can't be
        /// written, in memory for the session.
        /// </summary>
        public static string DBPath => ApplicationSettingsDir.AccessLevel(appDir) ? System.IO.Path.Combine(appDir, "omn3.db3") : ":memory:";

        public static IServiceProvider serviceProvider => Startup.ServiceProvider;

        /// <summary>
        /// Throws InvalidOperationException when T is not registered, rather than returning null.
        /// </summary>
        public static T Resolve<T>() => Startup.ServiceProvider.GetRequiredService<T>();

        public static Task DisplayAlertAsync(string title, string message, string cancel)
        {
            // Uses the Forms page alert, whereas AlertAsync goes through IMessageBoxService with a
            // fixed caption.
            return Current.MainPage.DisplayAlert(title, message, cancel);
        }

        public static Task AlertAsync(string message)
        {
            return Resolve<IMessageBoxService>().Show(message, "OzMapNav");
        }

        /// <summary>
        /// The text the person enters, null when they cancel.
        /// </summary>
        public static Task<string> RequestInputAsync(string title, string message, string accept, string text)
        {
            return Resolve<IMessageBoxService>().ShowInput(message, title, text);
        }

        /// <summary>
        /// The path of a file the person chooses, null when they cancel.
        /// </summary>
        public static Task<string> RequestFilePath()
        {
            var panel = NSOpenPanel.OpenPanel;
            panel.Title = "Open";
            panel.CanChooseFiles = true;
            // RunModal returns 1 (NSModalResponseOK) when the person clicks Open, and any other
            // result gives null. The panel runs modally, so the returned task is already complete.
            return Task.FromResult(panel.RunModal() == 1 ? panel.Url.Path : null);
        }

        /// <summary>
        /// Each view model property resolves its view model on first read and keeps it in its
        /// field, so later reads on this App return the same instance even though Startup registers
        /// these as scoped.
        /// </summary>
        public CopyFilesViewModel CopyFilesVM => _copyFilesVM ?? (_copyFilesVM = Startup.ServiceProvider.GetRequiredService<CopyFilesViewModel>());

        public SettingsViewModel SettingsVM => _SettingsVM ?? (_SettingsVM = Startup.ServiceProvider.GetRequiredService<SettingsViewModel>());

        public string EditModeMenuTitle { get; } = "Edit Mode";

        public MainViewModel MainVM => _mainViewModel ?? (_mainViewModel = Startup.ServiceProvider.GetRequiredService<MainViewModel>());

        internal MenuViewModel MenuVM => _MenuViewModel ?? (_MenuViewModel = Startup.ServiceProvider.GetRequiredService<MenuViewModel>());

        public OpenViewModel OpenVM => _OpenVM ?? (_OpenVM = Startup.ServiceProvider.GetRequiredService<OpenViewModel>());

        internal EditWaypointViewModel EditWaypointVM => _editWaypointViewModel ?? (_editWaypointViewModel = Startup.ServiceProvider.GetRequiredService<EditWaypointViewModel>());

        public GeolocationViewModel GeolocationVM => _GeolocationViewModel ?? (_GeolocationViewModel = Startup.ServiceProvider.GetRequiredService<GeolocationViewModel>());

        public void ShowActivityIndicator()
        {
            // Visibility and spinning are set together; HideActivityIndicator resets both.
            this.grSync.IsVisible = true;
            this.grSync.ActivityIndicator.IsRunning = true;
            ShowSyncWindow();
        }

        public void HideActivityIndicator()
        {
            this.grSync.IsVisible = false;
            this.grSync.ActivityIndicator.IsRunning = false;
        }

        public string ImportPath
        {
            // Write-only: the value goes straight to CopyFilesVM, which creates that view model on
            // first use.
            set => this.CopyFilesVM.IsImportPathSelected(value);
        }
    }
}
