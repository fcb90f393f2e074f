// Stand-in for FormsApplicationDelegate of Xamarin.Forms.Platform.macOS (Xamarin.Mac), which does
// not run here. It does what the real one does: it initialises Forms, LoadApplication keeps the
// app, and DidFinishLaunching puts the app's MainPage into the main window and starts the app; the
// app sleeps when it stops being the active one and resumes when it is again.
using AppKit;
using Foundation;

namespace Xamarin.Forms.Platform.MacOS
{
    public abstract class FormsApplicationDelegate : NSApplicationDelegate
    {
        private Application _application;
        private bool _isSuspended;

        protected FormsApplicationDelegate()
        {
            Forms.Init();
        }

        public abstract NSWindow MainWindow { get; }

        protected void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            _application = application;
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
            if (_application == null)
                return;
            MainWindow.ContentViewController = _application.MainPage.CreateViewController();
            _application.SendStart();
        }

        public override void DidResignActive(NSNotification notification)
        {
            _isSuspended = true;
            _application?.SendSleep();
        }

        public override void DidBecomeActive(NSNotification notification)
        {
            if (!_isSuspended)
                return;
            _isSuspended = false;
            _application?.SendResume();
        }

        public override void WillTerminate(NSNotification notification)
        {
            _application?.SendSleep();
        }
    }
}
