using System.ComponentModel;
using AppKit;
using Foundation;
using OMN2MauiApp;
using OMN3.Renderer.Map;
using TelreTra.Interfaces.CoreWindows;
using OMN3Core.Maui.Photos;
using OMN3Core.Service;
using OMN3Mac;

namespace TelreTra.Services
{
    /// <summary>
    /// ICoreWindowsService implementation in which showing, closing, refreshing and the closing
    /// event all do nothing.
    /// </summary>
    class CoreWindowsService : ICoreWindowsService
    {
        public void Close()
        {
            
        }

        public void Refresh()
        {
        }

        public void Show()
        {
            
        }

        public void Window_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
