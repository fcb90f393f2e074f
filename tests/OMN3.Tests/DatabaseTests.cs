using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMN3.Const;
using SQLite;
using TelreTra.DataObject;
using TelreTra.Services;
using Xamarin.Essentials;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The database service's records on two devices that share one cloud folder.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-db-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests()
        {
            Directory.CreateDirectory(Path.Combine(_home, "cloud"));
            Environment.SetEnvironmentVariable("HOME", _home);
            Preferences.Set(Settings.CloudFolder, Path.Combine(_home, "cloud"));
        }

        public void Dispose()
        {
            Directory.Delete(_home, true);
        }

        private DatabaseService Device(string name) => new DatabaseService(new SQLiteConnection(Path.Combine(_home, name + ".db3")), _home) { UserId = 4 };

        [Fact]
        public async Task GpxRecordsAndTheirChangesReachTheOtherDevice()
        {
            var laptop = Device("laptop");
            var desktop = Device("desktop");
            await laptop.SaveGpxAsync(new GpxDb { Id = "a", UserId = 4, Folder = "Walks", FileName = "hill.gpx", GpxBytes = new byte[] { 1 } });
            await laptop.SaveGpxAsync(new GpxDb { Id = "b", UserId = 5, Folder = "Walks", FileName = "other.gpx" });
            await laptop.SyncDbGPXAsync();

            await desktop.SyncDbGPXAsync();
            var hill = Assert.Single(await desktop.GetGpxDbCollectionAsync());
            Assert.Equal("hill.gpx", hill.FileName);

            hill.GpxBytes = new byte[] { 2 };
            await desktop.UpdateGpxAsync(hill);
            await desktop.SyncDbGPXAsync();
            await laptop.SyncDbGPXAsync();
            Assert.Equal(new byte[] { 2 }, (await laptop.GetGpxDbCollectionAsync("a")).Single().GpxBytes);

            await laptop.DeleteGpxAsync((await laptop.GetGpxDbCollectionAsync("a")).Single());
            await laptop.SyncDbGPXAsync();
            await desktop.SyncDbGPXAsync();
            Assert.Empty(await desktop.GetGpxDbCollectionAsync());
            Assert.True(await desktop.UndeleteGpxDbAsync("a"));
        }
    }
}
