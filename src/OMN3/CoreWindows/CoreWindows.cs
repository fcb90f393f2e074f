using AppKit;
using OMN3.Services;
using TelreTra.Interfaces.CoreWindows;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// Basic window wrapper implementing ICoreWindow.
    /// </summary>
    public class CoreWindows : ICoreWindow
    {
       
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Close()
        {
        }

       
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Refresh()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Show()
        {
        }


        /// <summary>
        /// Setting e.Cancel to true on the CancelEventArgs stops the window from closing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CoreWindows()
        {
        }
    }
}
