using System;
using System.Runtime.CompilerServices;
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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshUI()
        {
        }

        /// <summary>
        /// This handler and the tap handler below are async void, so exceptions they raise are not
        /// seen by the caller that raised the event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
    }
}
