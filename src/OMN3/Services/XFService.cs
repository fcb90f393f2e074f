/*
 * Keeps the current orientation as a string and ends the app's GPS work on shutdown. ShutDown
 * awaits FastShutDown, which returns the GPS connection service's OnDestroyAsync task.
 */
using OMN3.Interfaces;
using TelreTra.Interfaces;
using Xamarin.Forms;
using Xamarin.Essentials;
using ALVATIA.Map;
using System.Threading.Tasks;

namespace OMN3.Services
{
    public class XFService : IXFService
    {
        private string _currentOrientation;

        /// <summary>
        /// Every assignment goes through SetOrientation.
        /// </summary>
        public string CurrentOrientation
        {
            get { return _currentOrientation; }
            set { SetOrientation(value); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void ShutDown()
        {
            await FastShutDown();
        }

        /// <summary>
        /// Stops the GPS, which ends and saves a tracklog being recorded.
        /// </summary>
        public Task FastShutDown()
        {
            return App.GPSConnectionService.OnDestroyAsync();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OpenBatteryOptimizationSettings()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetOrientation(string orientation)
        {
            // Stores the value as given; any string, null included, is accepted.
            _currentOrientation = orientation;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XFService()
        {
        }
    }
}
