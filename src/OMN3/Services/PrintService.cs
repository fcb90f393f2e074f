using OMN3.Interfaces;
using OMN3.ViewModels.MyMaps;

namespace OMN3.Services
{
    /// <summary>
    /// Controls the print preview and its visibility.
    /// </summary>
    public class PrintService : IPrintService
    {
        private bool isVisible;
        private PrintingViewModel printingViewModel;

        /// <summary>
        /// async void: callers cannot await the reset or observe its exceptions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void Reset()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void Refresh()
        {
        }

        /// <summary>
        /// The parameter shadows the field, so the field must be written as this.isVisible.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetVisible(bool isVisible)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrintService()
        {
        }
    }
}
