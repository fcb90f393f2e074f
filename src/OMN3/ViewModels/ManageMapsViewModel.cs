namespace OMN3.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using ALVATIA.Map;
    using OMN2Core.GPX.GPX11;
    using XLabs.Ioc;
    using Xamarin.Forms;
    using System.Collections.ObjectModel;
    using TelreTra.Map;
    using TelreTra.Interfaces;
    using OMN3Core.Entity;

    public partial class ManageMapsViewModel : BaseViewModel
    {
        string message;
        readonly Command commandSync;
        object selectedItem;
        ObservableCollection<Map> items;

        public bool CanExecuteSync { get; private set; }

        public Command CommandSync
        {
            get { return this.commandSync; }
        }

        public ManageMapsViewModel()
        {
            this.commandSync = new Command(this.Update);

            // Registers this instance's handler as the callback run on the map. A later instance
            // replaces it.
            MapService.RunOnMap = Map_RunProcessOnMap;

            UpdateSelectOnMapStatus();
        }

        async void Map_RunProcessOnMap()
        {
            // Waits one second before reading the completed layer from the current Items.
            await Task.Delay(1000);
            var wgs84 = (await IoC.Resolve<TelreTra.Interfaces.IMyMapsService>().GetMyMapCompletedLayer("Map", this.Items)); 
            MessagingCenter.Send(this, MainPage_Content.SelectedLayer, wgs84);
        }

        public object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                // Null selections are ignored, so the previous selection is kept and the sync
                // status does not change.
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
            // Sync is allowed only when nothing is selected, no sync is running and the list is
            // null or empty. Once maps are loaded or one is picked, the sync command stays
            // disabled.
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
            // The argument is true only when the app runs on iOS.
            ExecuteSync(Device.RuntimePlatform == Device.iOS);
        }

        async void ProcessSelectedMap(object item)
        {
            if(item is Map)
            {
                var value = await IoC.Resolve<TelreTra.Interfaces.IMyMapsService>().GetMyMapCoverage((Map)item);
                // The grid offsets are taken relative to the coverage minimum. For example, a
                // layer offset of 12 with MinGridX 10 gives 2.
                var wgs84 = ALVATIA.Map.MapService_NonMobile_Extension.GetGPGrid_WGS84_AndZoom(value.Layer.GridX, value.Layer.GridY, value.Layer.MapName, value.Layer.GridXOffset - value.MinGridX, value.Layer.GridYOffset - value.MinGridY);
                MessagingCenter.Send(this, MainPage_Content.SelectedLayer, wgs84);
            }
        }
    }
}
