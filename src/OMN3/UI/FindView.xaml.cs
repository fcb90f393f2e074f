/*
 * Searches for places by name, road or postcode and shows or goes to the results, over a
 * FindViewModel that the view creates and binds to. The search button and the completed text entry
 * both go through Search, which runs the view model's search command only when the command can
 * execute. The check boxes switch each other on and off so that some filter stays chosen, and they
 * set the view model's CurrentOption. A tapped result becomes the selected item and is shown in a
 * modal PlaceDetails page on the host page, which the view model's RequestClose removes again.
 * Going to a place comes back through the static FindViewModel.OnGoto hook.
 */
using System;
using System.Runtime.CompilerServices;
using ALVATIA.Grids.GPs;
using OMN2.View;
using OMN3.Utils;
using OMN3.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindView : ContentView
    {
        private readonly FindViewModel _viewModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindView()
        {
            // The binding context is set before InitializeComponent, so the bindings that the XAML
            // creates resolve against this view model from the start.
            BindingContext = _viewModel = new FindViewModel();
            InitializeComponent();
            // OnGoto is static, so the Go method of the most recently constructed view is the one
            // that runs.
            FindViewModel.OnGoto = place => Go(place);
            // Pops the top modal page on the host page, which is PlaceDetails when OnInfoClick
            // pushed it; does nothing while the view is on no page.
            _viewModel.RequestClose += (s, e) => HostPage?.Navigation.PopModalAsync();
        }

        /// <summary>
        /// The page the view is on, over which the details of a place are shown.
        /// </summary>
        private Page HostPage
        {
            get
            {
                // Climbs the parent chain from this view; the result is null until the view is
                // placed under a page.
                Element page = this;
                while (page != null && !(page is Page))
                    page = page.Parent;
                return page as Page;
            }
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
            Search();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTextCompleted(object sender, EventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Searches when the text is long enough for the search command, else says so.
        /// </summary>
        private void Search()
        {
            if (_viewModel.SearchCommand.CanExecute(null))
                _viewModel.SearchCommand.Execute(null);
            else
                _viewModel.Progress = "Type at least 3 letters of the name";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChkRoadName_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // If roads is unchecked while postcodes is also unchecked, the view falls back to
            // places: checking an unchecked chkPlaces raises that box's own handler, which sets
            // CurrentOption to Places.
            if (chkRoadName.IsChecked)
            {
                _viewModel.CurrentOption = FindPlaceFilter.Roads;
            }
            else
            {
                if (chkPostCode.IsChecked == false)
                {
                    chkPlaces.IsChecked = true;
                    chkRegion.IsChecked = false;
                }
                else
                    _viewModel.CurrentOption = FindPlaceFilter.Postcodes;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChkPostCode_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (chkPostCode.IsChecked)
            {
                _viewModel.CurrentOption = FindPlaceFilter.Postcodes;
            }
            else
            {
                if (chkRoadName.IsChecked == false)
                {
                    chkPlaces.IsChecked = true;
                    chkRegion.IsChecked = false;
                }
                else
                    _viewModel.CurrentOption = FindPlaceFilter.Roads;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChkPlaces_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (chkPlaces.IsChecked)
            {
                _viewModel.CurrentOption = FindPlaceFilter.Places;
            }
            else
            {
                // With places and region both unchecked, roads is checked and postcodes cleared,
                // and the roads handler then sets CurrentOption to Roads.
                if (chkRegion.IsChecked == false)
                {
                    chkRoadName.IsChecked = true;
                    chkPostCode.IsChecked = false;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancelDownload()
        {
            _viewModel.CancelDownload();
        }

        private void CancelClicked(object sender, EventArgs e)
        {
            CancelDownload();
        }

        /// <summary>
        /// Shows the details of the place selected over the page the view is on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnInfoClick(object sender, EventArgs e)
        {
            if (HostPage != null && _viewModel.SearchResultSelectedItem != null)
                HostPage.Navigation.PushModalAsync(new PlaceDetails(_viewModel));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ItemTapped(Object sender, ItemTappedEventArgs e)
        {
            // The tapped row is made the selection first, because OnInfoClick shows nothing
            // without a selection.
            _viewModel.SearchResultSelectedItem = e.Item;
            OnInfoClick(sender, e);
        }

        /// <summary>
        /// Centres the map on the place found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Go(object item)
        {
            if (item is RowPlace place)
            {
                // Only RowPlace items are acted on, and their coordinates are stored before
                // FindPopUpLandOnLocation is called.
                StaticDataNew.FindPlaceResult = new GPGrid_WGS84 { Latitude = place.Lat, Longitude = place.Lon };
                FindMainView.FindPopUpLandOnLocation();
            }
        }
    }
}
