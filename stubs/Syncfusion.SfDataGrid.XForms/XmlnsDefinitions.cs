// Stand-in for the assembly Syncfusion.SfDataGrid.XForms as the XAML names it: XAML that names the
// grid's namespace with "assembly=Syncfusion.SfDataGrid.XForms" finds it in this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:Syncfusion.SfDataGrid.XForms;assembly=Syncfusion.SfDataGrid.XForms", "Syncfusion.SfDataGrid.XForms")]
