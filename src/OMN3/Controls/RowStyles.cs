/*
 * Declares an empty public class with only a parameterless constructor.
 */
using Xamarin.Forms;
using TelreTra.Helpers;

namespace OMN3.Controls
{
    public class RowStyles
    {
        public RowStyles()
        {

        }
    }
}
