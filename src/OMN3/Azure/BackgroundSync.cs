using OMN3.Alert;
using OMN3.SubsPage;
using Plugin.Connectivity;
using Xamarin.Forms;
using TelreTra.DataObject;
using TelreTra.Azure;
using OMN3.Azure;
using OMN3.function;
using omn3Functions.Shared.Suppot.DataObject;

namespace OMN3.Azure
{
    /// <summary>
    /// Static class with no members, so it cannot be instantiated.
    /// </summary>
    public static class BackgroundSync
    {
    }
}
