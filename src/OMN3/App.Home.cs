using System;
using OMN3.UI;
using TelreTra.State;
using Xamarin.Forms;

namespace OMN3
{
    public partial class App
    {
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
