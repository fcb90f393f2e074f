using Xamarin.Forms;

namespace OMN2.View
{
    /// <summary>
    /// The binding context of a list page: the page it lists for.
    /// </summary>
    public class ListMode
    {
        public ListMode(Page aPage)
        {
            Page = aPage;
        }

        public Page Page { get; }
    }
}
