using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPanel : ContentPage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SettingsPanel()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateUI()
        {
        }
        /// <summary>
        /// This handler is async void, so the picker event returns before any awaited work inside
        /// it finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void PickerSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
