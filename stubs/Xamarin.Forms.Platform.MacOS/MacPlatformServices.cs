// Stand-in for the platform services of Xamarin.Forms.Platform.macOS (Xamarin.Mac), which does
// not run here: main-thread work and timers go through MainThreadQueue, sizes are nominal.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
    public class MacPlatformServices : IPlatformServices
    {
        private static readonly HttpClient _http = new HttpClient();

        public bool IsInvokeRequired => !MainThreadQueue.IsMainThread;

        /// <summary>
        /// Always Light, whatever the system appearance; Xamarin.Forms on macOS reports Dark when
        /// the Mac is in dark mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.macOS;

        public void BeginInvokeOnMainThread(Action action) => MainThreadQueue.Post(action);

        public Ticker CreateTicker() => new QueueTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 9;
                case NamedSize.Small: return 11;
                case NamedSize.Large: return 18;
                case NamedSize.Title: return 22;
                case NamedSize.Header:
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        /// <summary>
        /// There is no native view to measure, so an element asks for what it requests; one with a
        /// text for the text at its font size, others for a nominal 100 by 20.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double nominalWidth = 100, nominalHeight = 20;
            if (view.GetType().GetProperty("Text")?.GetValue(view) is string text)
            {
                double fontSize = view.GetType().GetProperty("FontSize")?.GetValue(view) is double size && size > 0 ? size : 14;
                // A five-letter text at the default 14 asks for 42 by 19.6 (5 × 14 × 0.6 wide, 14
                // × 1.4 high), where Xamarin.Forms measures the native control.
                nominalWidth = Math.Max(fontSize, text.Length * fontSize * 0.6);
                nominalHeight = fontSize * 1.4;
            }
            // A WidthRequest or HeightRequest of zero or more is taken as it is, even past the
            // constraint.
            double width = view.WidthRequest >= 0 ? view.WidthRequest : Math.Min(nominalWidth, widthConstraint);
            double height = view.HeightRequest >= 0 ? view.HeightRequest : Math.Min(nominalHeight, heightConstraint);
            return new SizeRequest(new Size(width, height));
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            _http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        /// <summary>
        /// Prints the address instead of opening it, where Xamarin.Forms on macOS hands it to the
        /// system to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"open {uri}");

        public void QuitApplication() => Environment.Exit(0);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainThreadQueue.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        private class QueueTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => MainThreadQueue.Post(() => SendSignals(-1)), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// The app's store, a folder in its data folder.
        /// </summary>
        private class FolderStorage : IIsolatedStorageFile
        {
            private static string Root =>
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library", "Application Support", "OMN3", "Storage");

            private static string Full(string path) => Path.Combine(Root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    public class MacDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed 1920 by 1200 at scale 1, where Xamarin.Forms on macOS reads the main screen.
        /// </summary>
        public override Size PixelScreenSize => new Size(1920, 1200);

        public override Size ScaledScreenSize => PixelScreenSize;

        public override double ScalingFactor => 1;
    }

    /// <summary>
    /// The platform's styles (Device.Styles): none but the defaults.
    /// </summary>
    public class MacResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
