// Stand-in for Xamarin.Essentials' compass reading event arguments; there is no compass on this OS,
// so nothing raises them.
using System;

namespace Xamarin.Essentials
{
    public class CompassChangedEventArgs : EventArgs
    {
    }
}
