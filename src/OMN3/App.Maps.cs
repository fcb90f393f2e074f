/*
 * Gives the app's GPS connection service and config settings, both resolved from the Startup
 * service provider.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelreTra.Interfaces;

namespace OMN3
{
    public partial class App
    {
        /// <summary>
        /// Filled on the first read of Config and kept after; a config binding to nothing falls
        /// back to a default AppConfig.
        /// </summary>
        private static AppConfig _config;

        public static IGPSConnectionService GPSConnectionService => Startup.ServiceProvider.GetRequiredService<IGPSConnectionService>();

        /// <summary>
        /// The settings of the app's config file.
        /// </summary>
        public static AppConfig Config => _config ??= Startup.ServiceProvider.GetRequiredService<IConfiguration>().Get<AppConfig>() ?? new AppConfig();
    }
}
