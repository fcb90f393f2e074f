/*
 * Lets a grid reference be entered in one of three forms chosen by a picker, by hosting the
 * content of the matching entry page inside this view.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GridRefView : ContentView
    {
        /// <summary>
        /// The pages a reference is entered on, in the order of the grid reference picker.
        /// </summary>
        private readonly ContentPage[] _entryPages = { new NationalGridRef(), new UTMGridRef(), new LatLonGridRef() };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GridRefView()
        {
            InitializeComponent();
            // Starts the picker on the first form, the national grid page.
            gridRefPicker.SelectedIndex = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GridRef_IndexChanged(object sender, EventArgs e)
        {
            // The picker's index serves directly as the index into _entryPages.
            var page = _entryPages[gridRefPicker.SelectedIndex];
            // Once moved into entryHost, the content would inherit this view's binding context, so
            // it is given its own page's context explicitly.
            page.Content.BindingContext = page.BindingContext;
            entryHost.Content = page.Content;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DatumIndexChanged(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Precision_IndexChanged(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnGo_Tapped(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddWaypointTapped(object sender, EventArgs e)
        {
        }
    }
}
