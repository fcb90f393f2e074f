/*
 * A page laid out entirely in its XAML; the code only loads that layout.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class GridTest : ContentPage
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridTest()
    {
      InitializeComponent();
    }
  }
}
