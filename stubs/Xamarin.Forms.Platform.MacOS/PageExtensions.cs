// Stand-in for PageExtensions of Xamarin.Forms.Platform.macOS (Xamarin.Mac), which does not run
// here: a page's view controller is a view that holds the page, which the stand-in host lays out at
// its window's size and prints.
using AppKit;
using CoreGraphics;

namespace Xamarin.Forms.Platform.MacOS
{
    public static class PageExtensions
    {
        public static NSViewController CreateViewController(this Page page)
        {
            if (page.Parent == null && Application.Current != null && Application.Current.MainPage != page)
                page.Parent = Application.Current;
            return new NSViewController { View = new PageView(page) };
        }
    }

    /// <summary>
    /// The native view of a Forms page.
    /// </summary>
    public class PageView : NSView
    {
        public PageView(Page page)
        {
            Page = page;
        }

        public Page Page { get; }

        /// <summary>
        /// Lays the page out at the size.
        /// </summary>
        internal void Layout(CGSize size)
        {
            Frame = new CGRect(0, 0, size.Width, size.Height);
            Page.Layout(new Rectangle(0, 0, size.Width, size.Height));
        }
    }
}
