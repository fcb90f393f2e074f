/*
 * A Xamarin.Forms Button that keeps a BackgroundImage name in step with its ImageSource, and
 * raises LongPressed with itself as sender whenever OnLongClick is called.
 */
using System;
using Xamarin.Forms;

namespace OMN3.Controls
{
    public class ExtendedButton : Button
    {
        public event EventHandler LongPressed;

        private string _backgroundImage;

        /// <summary>
        /// The name of the image the button shows.
        /// </summary>
        public string BackgroundImage
        {
            get => _backgroundImage;
            set
            {
                _backgroundImage = value;
                ImageSource = value;
            }
        }

        public void OnLongClick()
        {
            LongPressed?.Invoke(this, new EventArgs());
        }
    }
}
