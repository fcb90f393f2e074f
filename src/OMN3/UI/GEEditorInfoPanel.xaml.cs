using System.Runtime.CompilerServices;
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

        }
        /// <summary>
        /// The method takes no sender arguments, so it is meant to be subscribed to a parameterless
        /// notification rather than wired from the layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GPXManager_GPXSelectionEventUpdate()
        {

        }
    }
}
