using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;

namespace OMN3.Services
{
    /// <summary>
    /// The host lives as long as the app: it starts when the app does and takes no signals of the
    /// console, which the app's run loop answers.
    /// </summary>
    public class AppHostLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
