// Stand-in for Xamarin.Mac's ObjCRuntime.Selector, which is not served here: the name of a
// message, such as a menu item's action "zoomIn:".
namespace ObjCRuntime
{
    public class Selector
    {
        public Selector(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
