/*
 * Serves a folder through python3's http.server on the loopback address and a port picked by
 * FreePort. The constructor polls the URL until the server answers, and Dispose kills the process.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace OMN3.Tests
{
    /// <summary>
    /// The map server as README has it: python's static file server over a folder, on a free port
    /// of this machine.
    /// </summary>
    public sealed class StaticServer : IDisposable
    {
        private readonly Process _process;

        public StaticServer(string folder)
        {
            int port = FreePort();
            _process = Process.Start(new ProcessStartInfo("python3", $"-m http.server --bind 127.0.0.1 {port}")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            Url = $"http://127.0.0.1:{port}/";

            using var client = new HttpClient();
            // Up to 100 tries 100 ms apart. A refused connection shows as an AggregateException
            // from Result, which sleeps and tries again.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    client.GetAsync(Url).Result.Dispose();
                    return;
                }
                catch (AggregateException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string Url { get; }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read and then released for the
            // server to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
