using System.ComponentModel;

using TelreTra.Interfaces;
using OMN3.Extensions;

using Xamarin.Essentials;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// Progress state for data sync; each setter raises its own change event so bindings update.
    /// </summary>
    class SyncViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private string _message = "Connected-UTC is 2019-01-18 03:23 ";
          
        public string Message
        {
            set 
            {
                _message = value; 
                OnPropertyChanged(nameof(Message));
            }
        }

        private double _progressValue;
        
        public double ProgressValue
        {
            set
            {
                _progressValue = value; 
                OnPropertyChanged(nameof(ProgressValue));
            }
        }
        public SyncViewModel() 
        {
            OMN3.Azure.AzureCloud.SyncEvent += Handler;
        }

        private void Handler(double aPct, string aMessage)
        {
            Message = aMessage;
            ProgressValue = aPct;
        }
    }

}
