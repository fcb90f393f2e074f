using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.Alert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPage : ContentView
    {
        public AlertPage()
        {
        }
        /// <summary>
        /// Ignores its arguments and never completes the task source.
        /// </summary>
        public AlertPage(string title, string message, TaskCompletionSource<object> tcs)
        {

        }

        private void OkClicked(object sender, EventArgs e)
        {
        }
    }
}
