// Stand-in for the assembly Syncfusion.SfGauge.XForms as the XAML names it: XAML that names the
// gauge's namespace with "assembly=Syncfusion.SfGauge.XForms" finds it in this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:Syncfusion.SfCircularGauge.XForms;assembly=Syncfusion.SfGauge.XForms", "Syncfusion.SfCircularGauge.XForms")]
