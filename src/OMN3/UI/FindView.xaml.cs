using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindView : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindView()
        {
            InitializeComponent();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MapFocused(bool isFocused)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TxtPlace_Focused(object sender, FocusEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void BtnSearch_Clicked(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTextCompleted(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChkRoadName_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Road name and postcode form one search group, places and region the other. Turning
            // off the last box in one group switches to places, so some search type always stays
            // selected.
            if (chkRoadName.IsChecked)
            {
            }
            else
            {
                if (chkPostCode.IsChecked == false)
                {
                    // Places is set on before region is cleared, so the places group is never left
                    // with nothing selected while the handlers it triggers run.
                    chkPlaces.IsChecked = true;
                    chkRegion.IsChecked = false;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChkPostCode_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (chkPostCode.IsChecked)
            {
            }
            else
            {
                // Same rule as for the road name box. With neither road name nor postcode ticked,
                // the search falls back to places and clears region.
                if (chkRoadName.IsChecked == false)
                {
                    chkPlaces.IsChecked = true;
                    chkRegion.IsChecked = false;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChkPlaces_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (chkPlaces.IsChecked)
            {
            }
            else
            {
                // With neither places nor region ticked, the search falls back to road name and
                // clears postcode.
                if (chkRegion.IsChecked == false)
                {
                    // Road name must be set on before postcode is cleared. Clearing postcode
                    // re-enters ChkPostCode_CheckedChanged, which would see road name still off
                    // and turn places back on.
                    chkRoadName.IsChecked = true;
                    chkPostCode.IsChecked = false;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancalDownload()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnInfoClick(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ItemTapped(Object sender, ItemTappedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Go(object item)
        {
        }
    }
}
