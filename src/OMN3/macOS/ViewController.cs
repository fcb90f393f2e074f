using AppKit;
using Foundation;
using Xamarin.Forms.Platform.MacOS;

namespace OMN3.macOS
{
    [Register("ViewController")]
    public class ViewController : NSViewController
    {
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Requires Application.Current.MainPage to be set before this view loads.
            var formsPage = Xamarin.Forms.Application.Current.MainPage.CreateViewController();

            // to allow the app to work in a rootless window, getting the content of the Forms MainPage and embedding is as a subview

            View.AddSubview(formsPage.View);

            // Copies the frame once, so the embedded view does not follow later resizes on its
            // own.
            formsPage.View.Frame = View.Frame;

        }

        public override NSObject RepresentedObject
        {
            set
            {
                base.RepresentedObject = value;
            }
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
