using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GETreePanel : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GETreePanel()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ItemTapped(Object sender, ItemTappedEventArgs e)
        {
        }
        /// <summary>
        /// This handler and the other async void ones below return before any awaited work
        /// completes, and their exceptions do not reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ItemLongTapped(Object sender, ItemTappedEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void DetailsClicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// DetailClicked is driven by a switch toggle (ToggledEventArgs), while DetailsClicked is
        /// driven by a button click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DetailClicked(object sender, ToggledEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void CloseAllClicked(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCancel(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnMenuItemClick(object sender, EventArgs args)
        {
        }
    }
}
