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
            Enable(page);
            page.DescendantAdded += (sender, e) => Enable(e.Element);
        }

        public Page Page { get; }

        /// <summary>
        /// Lays the page out at the size, each element having its native view as the platform gives
        /// it one (Forms lays out only elements the platform has enabled).
        /// </summary>
        internal void Layout(CGSize size)
        {
            Enable(Page);
            Frame = new CGRect(0, 0, size.Width, size.Height);
            Page.Layout(new Rectangle(0, 0, size.Width, size.Height));
        }

        internal static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Enable(child);
        }
    }
}
