using System;
using System.Runtime.CompilerServices;
using OMN3.Utils;
using OMN3.ViewModels;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    /// <summary>
    /// The GPX editor: the tree of the loaded GPX files with its statistics, and saving, over the
    /// editor's DEViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GEPanel : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GEPanel()
        {
            InitializeComponent();
            Setup();
        }

        DEViewModel DEVM => (DEViewModel)BindingContext;

        /// <summary>
        /// Dispose is a plain public method here; this class does not declare IDisposable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// Closes the editor: its window, or the home page's panel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseBottomPanelTapped(object sender, EventArgs e)
        {
            for (Element element = this; element != null; element = element.Parent)
                if (element is GEGrid)
                {
                    App.Resolve<IDEWindow>().Close();
                    return;
                }
            StaticDataNew.OnGEToggle?.Invoke(true);
        }

        void SaveClicked(object sender, EventArgs e)
        {
            DEVM.Save();
            treePanel.Refresh();
        }

        void SaveAsClicked(object sender, EventArgs e)
        {
            DEVM.FileSaveAs();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Setup()
        {
            BindingContext = App.Resolve<DEViewModel>();
        }
    }
}
