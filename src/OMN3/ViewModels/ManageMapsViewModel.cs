/*
 * Lists the user's maps, syncs them from the cloud and passes a chosen map's coverage on to the
 * main page. CommandSync runs ExecuteSync, which sets IsSyncRunning while the sync runs, reloads
 * Items and then initialises the coverage service. Picking an item sends its coverage through
 * MessagingCenter under MainPage_Content.SelectedLayer. The static map event sends the completed
 * layer the same way after a short wait. CanExecuteSync is recomputed whenever the selection,
 * Items or the running flag changes.
 */
namespace OMN3.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using ALVATIA.Map;
    using OMN2Core.GPX.GPX11;
    using Xamarin.Forms;
    using System.Collections.ObjectModel;
    using TelreTra.Map;
    using TelreTra.Interfaces;

    public partial class ManageMapsViewModel : BaseViewModel
    {
        string message;
        readonly Command commandSync;
        object selectedItem;
        ObservableCollection<Map> items;
        bool _isSyncRunning;

        /// <summary>
        /// True only when nothing is selected, no sync is running and no maps are listed; once a
        /// sync fills Items, it becomes false.
        /// </summary>
        public bool CanExecuteSync { get; private set; }

        public Command CommandSync
        {
            get { return this.commandSync; }
        }

        public ManageMapsViewModel()
        {
            this.commandSync = new Command(this.Update);

            // Subscribes this instance's handler to the event a map's download command raises.
            Map.RunProcessOnMap += Map_RunProcessOnMap;

            // At construction nothing is selected or listed and no sync is running, so
            // CanExecuteSync starts true.
            UpdateSelectOnMapStatus();
        }

        async void Map_RunProcessOnMap()
        {
            // Waits one second, then asks for the completed layer among the current Items.
            await Task.Delay(1000);
            var completedLayer = (await App.Resolve<TelreTra.Interfaces.IMyMapsService>().GetMyMapCompletedLayer("Map", this.Items)); 
            MessagingCenter.Send(this, MainPage_Content.SelectedLayer, completedLayer);
        }

        public object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                // A null value is ignored, so this setter cannot clear a selection once one is
                // set.
                if (value != null)
                {
                    SetProperty(ref this.selectedItem , value);

                    ProcessSelectedMap(value);
                    UpdateSelectOnMapStatus();
                }
            }
        }

        public ObservableCollection<Map> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
                this.UpdateSelectOnMapStatus();
                RaisePropertyChanged(() => this.Items);
            }
        }

        void UpdateSelectOnMapStatus()
        {
            CanExecuteSync = this.SelectedItem == null && this.IsSyncRunning == false && (this.Items == null || this.Items.Count == 0);
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                SetProperty(ref this.message, value);
            }
        }

        public bool IsSyncRunning
        {
            get
            {
                return this._isSyncRunning;
            }
            set
            {
                SetProperty(ref this._isSyncRunning, value);
                this.UpdateSelectOnMapStatus();
            }
        }

        void Update()
        {
            // The sync runs silently only on iOS, so there its errors do not reach Message.
            ExecuteSync(Device.RuntimePlatform == Device.iOS);
        }

        /// <summary>
        /// Brings the maps in from the cloud and lists them afresh; a failure shows in Message unless
        /// the sync is silent.
        /// </summary>
        async void ExecuteSync(bool aSilent)
        {
            // Set first so that CanExecuteSync turns false while the sync runs; the finally block
            // clears it whether or not a step throws.
            IsSyncRunning = true;
            try
            {
                // The result is not used, but a throw here skips every step that follows.
                await App.Resolve<IDatabaseService>().LoadDataFromCloud_CheckIfInternet();
                var myMaps = App.Resolve<IMyMapsService>();
                myMaps.Reset();
                this.Items = await myMaps.VisibleMaps();
                LoadPackages();
                await App.Resolve<IMyCoverageService>().InitAsync();
            }
            catch (Exception e)
            {
                if (!aSilent)
                {
                    Message = e.Message;
                }
            }
            finally
            {
                IsSyncRunning = false;
            }
        }

        async void ProcessSelectedMap(object item)
        {
            // Items that are not a Map are ignored and send no message.
            if(item is Map)
            {
                var value = await App.Resolve<TelreTra.Interfaces.IMyMapsService>().GetMyMapCoverage((Map)item);
                MessagingCenter.Send(this, MainPage_Content.SelectedLayer, value);
            }
        }
    }
}
