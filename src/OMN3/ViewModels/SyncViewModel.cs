/*
 * Shows cloud sync progress: each SyncEvent from AzureCloud replaces Message and sets
 * ProgressValue, raising a notice for both. The message starts as the UTC time at which the
 * instance was built.
 */
using System.ComponentModel;

using TelreTra.Interfaces;
using OMN3.Extensions;

using Xamarin.Essentials;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    class SyncViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private string _message = $"Connected-UTC is {System.DateTime.UtcNow:yyyy-MM-dd HH:mm} ";
          
        public string Message
        {
            get => _message;
            set 
            {
                _message = value; 
                OnPropertyChanged(nameof(Message));
            }
        }

        private double _progressValue;
        
        public double ProgressValue
        {
            get => _progressValue;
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
            // Turns the percentage into a 0 to 1 fraction; for example, 45 becomes 0.45.
            ProgressValue = aPct / 100;
        }
    }

}
