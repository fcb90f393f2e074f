// Stand-in for SfRadialMenu as named in the Syncfusion.SfRadialMenu.XForms namespace: the radial menu
// of Syncfusion.XForms.RadialMenu under that name.
namespace Syncfusion.SfRadialMenu.XForms
{
    public class SfRadialMenu : global::Syncfusion.XForms.RadialMenu.SfRadialMenu
    {
    }
}
