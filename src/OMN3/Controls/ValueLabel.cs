using Xamarin.Forms;

namespace OMN3.Controls
{
    /// <summary>
    /// A label showing a title or value in a stats tile.
    /// </summary>
    public class ValueLabel : Label
    {
    }
}
