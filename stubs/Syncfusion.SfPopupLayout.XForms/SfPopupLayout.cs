// Stand-in for SfPopupLayout as named in the Syncfusion.SfPopupLayout.XForms namespace: the popup
// layout of Syncfusion.XForms.PopupLayout under that name.
namespace Syncfusion.SfPopupLayout.XForms
{
    public class SfPopupLayout : global::Syncfusion.XForms.PopupLayout.SfPopupLayout
    {
    }
}
