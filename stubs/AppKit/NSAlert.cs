// Stand-in for Xamarin.Mac's AppKit.NSAlert, which is not served here: running it prints its
// message and buttons, and the next input line is the button the person clicks.
using Foundation;
using Xamarin.Forms.Platform.MacOS;

namespace AppKit
{
    public class NSAlert : NSObject
    {
        private string _defaultButton;
        private string _alternateButton;
        private string _otherButton;

        public string MessageText { get; set; }

        public string InformativeText { get; set; }

        public static NSAlert WithMessage(string message, string defaultButton, string alternateButton, string otherButton, string full)
        {
            return new NSAlert
            {
                MessageText = message,
                InformativeText = full,
                _defaultButton = defaultButton ?? "OK",
                _alternateButton = alternateButton,
                _otherButton = otherButton
            };
        }

        /// <summary>
        /// 1 for the default button, 0 for the alternate one, -1 for the other one.
        /// </summary>
        public nint RunModal()
        {
            var answer = StandInHost.Ask("alert", MessageText, InformativeText, _defaultButton, _alternateButton, _otherButton);
            if (answer != null && answer == _alternateButton)
                return 0;
            if (answer != null && answer == _otherButton)
                return -1;
            return 1;
        }
    }
}
