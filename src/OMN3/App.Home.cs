using System;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using OMN3.UI;
using TelreTra.Interfaces;
using TelreTra.State;
using Xamarin.Forms;

namespace OMN3
{
    public partial class App
    {
        static App()
        {
            IoC.GetInstance = (aType, aKey) => serviceProvider?.GetService(aType);
        }

        /// <summary>
        /// The print window the home page's printer button opens; null when none is registered.
        /// </summary>
        public static IPrintWindow rtbPrinter => serviceProvider?.GetService<IPrintWindow>();

        /// <summary>
        /// Where in the program the person last was.
        /// </summary>
        public static OMN3State StateManager { get; } = new OMN3State();

        /// <summary>
        /// The compass pages of the map pages.
        /// </summary>
        public static Page MainCompassPage => new CompassPage();
        public static Page CompassBindingPage => new CompassPage();
    }
}
