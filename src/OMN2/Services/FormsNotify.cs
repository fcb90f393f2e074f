using OMN3;
using Xamarin.Forms;

namespace OMN2.Services
{
    /// <summary>
    /// Short notices to the person using the program.
    /// </summary>
    public class FormsNotify
    {
        public void ShowToast(string aMessage)
        {
            Device.BeginInvokeOnMainThread(() => App.AlertAsync(aMessage));
        }
    }
}
