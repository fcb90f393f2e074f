using System;
using Xamarin.Forms;

namespace OMN3.Controls
{
    public class ExtendedButton : Button
    {
        public event EventHandler LongPressed;

        /// <summary>
        /// Raises LongPressed, with the button itself as sender.
        /// </summary>
        public void OnLongClick()
        {
            LongPressed?.Invoke(this, new EventArgs());
        }
    }
}
