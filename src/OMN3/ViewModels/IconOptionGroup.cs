using Xamarin.Forms;

namespace OMN3.ViewModels
{
    /// <summary>
    /// One entry of the icon manager's menu: a folder's title, image and colour (hex, no '#').
    /// </summary>
    public class IconOptionGroup
    {
        public string Title { get; set; }

        public ImageSource Image { get; set; }

        public string Colour { get; set; }
    }
}
