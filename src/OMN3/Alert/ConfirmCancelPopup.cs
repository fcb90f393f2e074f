/*
 * Declares a Syncfusion popup with a nullable-bool TaskCompletionSource field. Its constructor
 * only calls the base constructor, and its closed, accept and decline handlers have empty bodies.
 */
using Syncfusion.XForms.PopupLayout;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace OMN3.Alert
{
    class ConfirmCancelPopup : SfPopupLayout
    {
        readonly TaskCompletionSource<bool?> _TaskCompletionSource;
        public ConfirmCancelPopup(string title, string message, TaskCompletionSource<bool?> tcs)
            : base()
        {}
        private void ConfirmCancelPopup_Closed(object sender, EventArgs e) {}
        private void AcceptClicked(){}

        private void DeclineClicked(){}
    }
}
