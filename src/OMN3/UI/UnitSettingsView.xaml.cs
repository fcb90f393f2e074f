using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnitSettingsView : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnitSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The height unit follows picker selection changes, while the distance choice is handled
        /// when its picker loses focus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HeightUnitIndexChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void distancePicker_Unfocused(object sender, FocusEventArgs e)
        {
        }
    }
}
