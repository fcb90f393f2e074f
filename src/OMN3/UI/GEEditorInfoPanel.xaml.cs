using System.Runtime.CompilerServices;
using ALVATIA.Map;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GEEditorInfoPanel : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GEEditorInfoPanel()
        {
            InitializeComponent();
            GPXManager.GPXSelectionEventUpdate += GPXManager_GPXSelectionEventUpdate;
        }
        /// <summary>
        /// Subscribed to the GPX manager's selection notification: the panel shows the selected GPX.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GPXManager_GPXSelectionEventUpdate()
        {
            BindingContext = GPXManager.SelectedGpx;
        }
    }
}
