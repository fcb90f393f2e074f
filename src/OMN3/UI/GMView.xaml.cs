/*
 * Lists GPX folders and files from the GMViewModel in the binding context, and opens, shows or
 * hides, renames and deletes the selected item through that view model and the shared app's
 * OpenVM. Each action that changes the items ends in RefreshUI, which also runs when this view's
 * own view model sends a RefreshItemSource message. A tap on a row or beside the list moves
 * Controller.CurrentOpenFolder and then raises the change of ListingTitle by hand.
 */
using System;
using System.Runtime.CompilerServices;
using OMN3.ViewModels;
using RENVAVAN.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GMView : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GMView()
        {
            InitializeComponent();
            // Any GMViewModel may send this message, but only the one bound here triggers a
            // refresh.
            MessagingCenter.Subscribe<GMViewModel>(this, "RefreshItemSource", sender => { if (sender == GMVM) RefreshUI(); });
        }

        GMViewModel GMVM => BindingContext as GMViewModel;

        /// <summary>
        /// Null when nothing is selected or when the selection is not a GMItem, so the buttons
        /// below then do nothing.
        /// </summary>
        GMItem Selected => GMVM?.SelectedItem as GMItem;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshUI()
        {
            var selected = GMVM.SelectedItem;
            GMVM.LoadItems();
            // The previous selection is kept only if the reloaded items still contain it;
            // otherwise it is cleared.
            GMVM.SelectedItem = GMVM.Items.Contains(selected as System.ComponentModel.INotifyPropertyChanged) ? selected : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            GMVM.SelectedItem = e.Item;
            // A tapped folder becomes the open folder itself, a tapped file makes its GmParent the
            // open folder, and anything else clears it.
            Controller.CurrentOpenFolder = e.Item as GpxFolder ?? (e.Item as GpxFile)?.GmParent;
            GMVM.NotifyPropertyChanged(nameof(GMViewModel.ListingTitle));
        }

        /// <summary>
        /// A tap beside the list goes back to the top level with nothing selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            GMVM.SelectedItem = null;
            Controller.CurrentOpenFolder = null;
            GMVM.NotifyPropertyChanged(nameof(GMViewModel.ListingTitle));
        }

        void Open_Clicked(object sender, EventArgs e)
        {
            if (Selected is GpxFile file)
            {
                App.SharedApp.OpenVM.Open(file);
                GMVM.ShowOnMap(file, true);
                RefreshUI();
            }
        }

        void ShowHide_Clicked(object sender, EventArgs e)
        {
            if (Selected != null)
            {
                // Flips the item's ShowOnMap, then re-renders the map when there is one.
                GMVM.ShowOnMap(Selected, !Selected.ShowOnMap);
                Statics.Map?.SpeedRender(false);
                RefreshUI();
            }
        }

        async void Rename_Clicked(object sender, EventArgs e)
        {
            if (Selected != null)
            {
                await App.SharedApp.OpenVM.Rename(Selected);
                RefreshUI();
            }
        }

        async void Delete_Clicked(object sender, EventArgs e)
        {
            if (Selected != null)
            {
                await App.SharedApp.OpenVM.Delete(Selected);
                RefreshUI();
            }
        }
    }
}
