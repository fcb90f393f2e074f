/*
 * Declares a static class in the OMN3.Azure namespace with no members.
 */
using OMN3.Alert;
using Plugin.Connectivity;
using Xamarin.Forms;
using TelreTra.DataObject;
using TelreTra.Azure;
using OMN3.Azure;
using omn3Functions.Shared.Suppot.DataObject;

namespace OMN3.Azure
{
    public static class BackgroundSync
    {
    }
}
