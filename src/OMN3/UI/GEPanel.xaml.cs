using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GEPanel : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GEPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dispose is a plain public method here; this class does not declare IDisposable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseBottomPanelTapped(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Setup()
        {
        }
    }
}
