/*
 * A window controller registered for the Objective-C runtime that adds nothing beyond the base
 * behaviour.
 */
using AppKit;
using Foundation;

namespace OMN3.macOS
{
    [Register("MainWindowControllerController")]
    public class MainWindowControllerController : NSWindowController
    {
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
