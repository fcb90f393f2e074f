using OMN3.Interfaces;
using TelreTra.Interfaces;
using Xamarin.Forms;
using Xamarin.Essentials;
using ALVATIA.Map;

namespace OMN3.Services
{
    public class XFService : IXFService
    {
        private string _currentOrientation;

        /// <summary>
        /// Write-only; every assignment goes through SetOrientation.
        /// </summary>
        public string CurrentOrientation
        {
            set { SetOrientation(value); }
        }

        /// <summary>
        /// async void: the caller continues before shutdown work completes and cannot catch its
        /// exceptions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void ShutDown()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OpenBatteryOptimizationSettings()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetOrientation(string orientation)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XFService()
        {
        }
    }
}
