/*
 * A routing effect that Xamarin.Forms resolves by the name "OMN3.LongPressedEffect"; its static
 * setters take a view and a command or parameter.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace OMN3.Controls
{
    public class LongPressedEffect : RoutingEffect
    {
        public LongPressedEffect() : base("OMN3.LongPressedEffect")
        {
        }

        public static void SetCommand(BindableObject view, ICommand value)
        {
        }

        public static void SetCommandParameter(BindableObject view, object value)
        {
        }
    }
}
