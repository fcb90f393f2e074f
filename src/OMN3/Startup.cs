/*
 * Builds and starts the generic host that holds the app's services. Init picks the JSON config
 * path, either from the app settings folder or from a given directory's Resources folder, and adds
 * the file to the host configuration when it exists. It then registers the services and console
 * logging and exposes the built provider through ServiceProvider and the other service locators.
 * The hosted services start only after that. Init must run before anything resolves through
 * ServiceProvider.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using OMN3.Download;
using ALVATIA.Map;
using OMN3.Services;
using OMN3.ViewModels;
using Realms;
using Plugin.Connectivity;
using OMN3.Helpers;
using OMN3.Util;
using OMN3.ThemeResources;
using omn3Functions.Shared.Suppot.Interfaces;
using TelreTra.Interfaces;
using TelreTra.Interfaces.CoreWindows;
using OMN3.CoreWindows;
using TelreTra.Services;

namespace OMN3
{
    public static class Startup
    {
        private static string _directory;
        
        public static IServiceProvider ServiceProvider { internal get; set; }
        
        public static IServiceCollection ServiceCollection { private get; set; }
        
        public static void Init(string appsettings, string directory = "")
        {
            // Stored before Build because ConfigureServices, which runs during Build, reads it for
            // Geo.Init.
            _directory = directory;

            string configFile;
                    
            // An empty or whitespace directory takes the config from the app settings folder.
            // Otherwise, for example, directory "/tmp/run" gives
            // "/tmp/run/Resources/appsettings.json".
            if (string.IsNullOrWhiteSpace(directory))
            {
                configFile = ApplicationSettingsDir.FullConfigJson(appsettings);
            }
            else
            {
                configFile = $@"{_directory}/Resources/{appsettings}";
            }

            var host = new HostBuilder()
                .ConfigureHostConfiguration(config =>
                {
                    System.Diagnostics.Debug.WriteLine(new System.IO.FileInfo(configFile).DirectoryName);

                    // A missing file adds nothing, and the host simply gets no settings from it.
                    if (new System.IO.FileInfo(configFile).Exists)
                    {
                        System.Diagnostics.Debug.WriteLine("Config file found");

                        // Loaded as required (optional false) since its existence was just
                        // checked, and not watched for changes.
                        var configFilesettings = new ConfigurationBuilder()
                            .SetBasePath(new System.IO.FileInfo(configFile).DirectoryName)
                            .AddJsonFile(configFile, false, false)
                            .Build();

                        config.AddConfiguration(configFilesettings);
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine("Config file not found");
                    }
                })
                .ConfigureServices(ConfigureServices)
                .ConfigureLogging((l) =>
                {
                    // Console logs with colour codes turned off.
                    l.AddConsole(o => { o.DisableColors = true; });
                })
                .Build();

            // Set before Start so that lookups through ServiceProvider and the locators below
            // already work while the hosted services start.
            ServiceProvider = host.Services;

            // The other ways the code looks services up reach the same container.
            DependencyResolver.ResolveUsing(type => ServiceProvider.GetService(type));
            // The key Caliburn passes is ignored, so lookups go by type only.
            Caliburn.Micro.IoC.GetInstance = (type, key) => ServiceProvider.GetService(type);
            XLabs.Ioc.Resolver.ServiceProvider = ServiceProvider;

            // Starts each registered hosted service, including the GPS log services and
            // MapGeoStore registered in InitServices.
            host.Start();
        }

        private static void ConfigureServices(HostBuilderContext ctx, IServiceCollection services)
        {
            InitServices(services);
  
            // With no directory, Geo works from ServicesConstants.WorkingDirectory; otherwise it
            // uses the directory given to Init.
            Geo.Init(string.IsNullOrWhiteSpace(_directory) ? ServicesConstants.WorkingDirectory : _directory);
        }
        
        private static void InitServices(IServiceCollection services)
        {
            services.AddSingleton<ServicesConstants>();
            services.AddSingleton<IAppSettings, StaticSettings>();
            services.AddSingleton<IJsonSettingsService, JsonSettingsService>();
            // The factory runs on first resolution, so App.DBPath is read at that moment. A folder
            // that can't be written gives an in-memory database for that session.
            services.AddSingleton<IDatabaseService>(_ => new DatabaseService(new SQLite.SQLiteConnection(App.DBPath), Xamarin.Essentials.FileSystem.CacheDirectory));
            // The same singleton under a second interface; because of the cast, DatabaseService
            // must implement IDatabaseServiceNative or resolution throws.
            services.AddSingleton(p => (IDatabaseServiceNative)p.GetRequiredService<IDatabaseService>());
            services.AddSingleton<IMapTypeService, MapTypeService>();
            services.AddSingleton<IDownloadServiceNew, DownloadServiceNew>();
            // One TileIO serves as both ITileIOService and IFilePathService, so both share its
            // state.
            services.AddSingleton<TileIO>();
            services.AddSingleton<ITileIOService>(p => p.GetRequiredService<TileIO>());
            services.AddSingleton<IFilePathService>(p => p.GetRequiredService<TileIO>());
            services.AddSingleton<ITileCacheService, TileCacheService>();
            services.AddSingleton<IMyMapsService, MyMapsService>();
            services.AddSingleton<IGPSConnectionService, GPSConnectionService>();
            services.AddSingleton<SideLoadService>();
            // Each hosted service is first registered as a singleton, and the AddHostedService
            // entries forward to it, so the instance the host starts is the same one other code
            // resolves.
            services.AddSingleton<GPSLogHostedService>();
            services.AddSingleton<GPSFileRecordingLogHostedService>();
            services.AddSingleton<GPSRealmRecordingLogHostedService>();
            services.AddSingleton<MapGeoStore>();
            services.AddHostedService(p => p.GetRequiredService<GPSLogHostedService>());
            services.AddHostedService(p => p.GetRequiredService<GPSFileRecordingLogHostedService>());
            services.AddHostedService(p => p.GetRequiredService<GPSRealmRecordingLogHostedService>());
            services.AddHostedService(p => p.GetRequiredService<MapGeoStore>());
            // Resolved in place of any IHostLifetime registered earlier, since the container
            // returns the last registration.
            services.AddSingleton<IHostLifetime, AppHostLifetime>();
            services.AddSingleton<SMViewModel>();
            services.AddSingleton<IFontThemeManager, FontThemeManager>();
            services.AddSingleton<IMMC, MMC>();
            services.AddSingleton<IMessageBoxService, MessageBoxService>();
            services.AddSingleton<IOpenWindow, OpenWindow>();
            services.AddSingleton<IMyMapsWindow, MyMapsWindow>();
            services.AddSingleton<IMyCoverageService, OMN3.macOS.Services.MyCoverageService>();
            services.AddSingleton<SettingsWindow>();
            services.AddSingleton<DEViewModel>();
            services.AddSingleton<IDEWindow, DEWindow>();
            services.AddSingleton<IEditWaypointWindow, EditWaypointWindow>();
            services.AddSingleton<IInfoWindow, InfoWindow>();
            services.AddSingleton<ISMWpWindow, SMWpWindow>();
            services.AddSingleton<ISMLineWindow, SMLineWindow>();
            services.AddSingleton<IIconManagerWindow, IconManagerWindow>();
            services.AddSingleton<ILoginWindow, LoginWindow>();
            services.AddSingleton<IFindWindow, OMN3.macOS.Windows.FindWindowController>();
            services.AddSingleton<IPrintWindow, PrintWindow>();
            // A scoped service resolved from the root provider, as App does, lives as long as that
            // provider, so each of these acts as a single instance.
            services.AddScoped<MainViewModel>();
            services.AddScoped<MenuViewModel>();
            services.AddScoped<OpenViewModel>();
            services.AddScoped<EditWaypointViewModel>();
            services.AddScoped<SettingsViewModel>();
            services.AddScoped<DownloadWebpageViewModel>();
            services.AddScoped<GeolocationViewModel>();
            services.AddScoped<CopyFilesViewModel>();
        }
    }
}
