using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ALVATIA.Map;
using OMN2Core.GPX;
using OMN3.Resources;
using OMN3.ViewModels;
using TelreTra.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GETreePanel : ContentView
    {
        /// <summary>
        /// The tree of the loaded GPX files, over a GETreeViewModel that saves through the editor's
        /// DEViewModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GETreePanel()
        {
            InitializeComponent();
            BindingContext = new GETreeViewModel(App.Resolve<DEViewModel>());
        }

        GETreeViewModel VM => (GETreeViewModel)BindingContext;

        /// <summary>
        /// The rows and the statistics shown again, after the GPX files changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
            VM.RefreshItems();
            infoPanel.Refresh();
        }

        /// <summary>
        /// A tap selects the node and opens or closes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ItemTapped(Object sender, ItemTappedEventArgs e)
        {
            VM.Select((TreeViewItemBase)e.Item);
        }
        /// <summary>
        /// This handler and the other async void ones below return before any awaited work
        /// completes, and their exceptions do not reach the caller. A long tap renames the node,
        /// else the selected one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ItemLongTapped(Object sender, ItemTappedEventArgs e)
        {
            var item = e?.Item as TreeViewItemBase ?? VM.SelectedItem;
            if (item == null)
                return;
            var name = await App.RequestInputAsync(AppResources.RenameTitle, AppResources.RenameTitle, AppResources.OK, item.name);
            if (string.IsNullOrEmpty(name))
                return;
            VM.SelectedItem = item;
            item.name = name;
            VM.Rename();
            Refresh();
        }

        void RenameClicked(object sender, EventArgs e)
        {
            ItemLongTapped(sender, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void DetailsClicked(object sender, EventArgs e)
        {
            VM.ShowInfo();
        }
        /// <summary>
        /// DetailClicked is driven by a switch toggle (ToggledEventArgs), while DetailsClicked is
        /// driven by a button click. The switch shows or hides the statistics under the tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DetailClicked(object sender, ToggledEventArgs e)
        {
            infoPanel.IsVisible = e.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void CloseAllClicked(object sender, EventArgs e)
        {
            VM.CloseAll();
        }

        /// <summary>
        /// Nothing stays selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCancel(object sender, EventArgs e)
        {
            VM.SelectedItem = null;
            GPXManager.ClearSelection();
        }

        /// <summary>
        /// Deletes the row's node, or the selected one, once the person agrees.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void OnMenuItemClick(object sender, EventArgs args)
        {
            var item = (sender as BindableObject)?.BindingContext as TreeViewItemBase ?? VM.SelectedItem;
            if (item == null || !await App.Resolve<IMessageBoxService>().ShowQuestion(string.Format(AppResources.DeleteQuestion, item.name), "OzMapNav"))
                return;
            VM.SelectedItem = item;
            VM.Delete();
        }

        void ReverseClicked(object sender, EventArgs e)
        {
            VM.Reverse();
        }

        /// <summary>
        /// Moves the selected route or track into the GPX the person picks among the others loaded.
        /// </summary>
        async void MoveClicked(object sender, EventArgs e)
        {
            var others = GPXManager.GPXS.Where(x => x.Id != VM.SelectedItem?.GPX_ID).ToList();
            var answer = await Application.Current.MainPage.DisplayActionSheet(AppResources.MoveTo, AppResources.Cancel, null, others.Select(x => x.name).ToArray());
            var destination = others.FirstOrDefault(x => x.name == answer);
            if (destination != null)
                VM.Move(destination);
        }
    }
}
