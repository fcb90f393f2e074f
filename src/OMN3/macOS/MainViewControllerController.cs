/*
 * A view controller registered with the Objective-C runtime; its Initialize does nothing.
 */
using AppKit;
using Foundation;

namespace OMN3.macOS
{
    [Register("MainViewControllerController")]
    public class MainViewControllerController : NSViewController
    {
        void Initialize()
        {
        }
    }
}
