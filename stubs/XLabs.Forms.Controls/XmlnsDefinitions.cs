// Stand-in for the assembly XLabs.Forms as the XAML names it: XAML that names the controls' namespace
// with "assembly=XLabs.Forms" finds them in this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:XLabs.Forms.Controls;assembly=XLabs.Forms", "XLabs.Forms.Controls")]
