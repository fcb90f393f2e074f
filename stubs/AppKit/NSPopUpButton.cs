// Stand-in for Xamarin.Mac's AppKit.NSPopUpButton, which is not served here: a button with a menu
// of titles, one of them selected; choosing one raises Activated. The stand-in host's
// "pick NAME N" chooses item N, after WillOpenMenu, as a click that opens the menu would.
using System;
using System.Linq;
using Foundation;

namespace AppKit
{
    public class NSPopUpButton : NSView
    {
        public NSPopUpButton()
        {
        }

        public NSPopUpButton(IntPtr handle) : base(handle)
        {
        }

        public NSPopUpButton(NSCoder coder) : base(coder)
        {
        }

        public NSMenu Menu { get; set; } = new NSMenu("");

        public nint IndexOfSelectedItem { get; private set; } = -1;

        public string TitleOfSelectedItem => IndexOfSelectedItem >= 0 && IndexOfSelectedItem < Menu.Items.Length ? Menu.Items[IndexOfSelectedItem].Title : null;

        public string[] ItemTitles => Menu.Items.Select(i => i.Title).ToArray();

        public event EventHandler Activated;

        public void AddItem(string title)
        {
            Menu.AddItem(new NSMenuItem(title));
        }

        public void RemoveAllItems()
        {
            Menu = new NSMenu(Menu.Title);
            IndexOfSelectedItem = -1;
        }

        public void SelectItem(nint index)
        {
            IndexOfSelectedItem = index;
        }

        public virtual void WillOpenMenu(NSMenu menu, NSEvent theEvent)
        {
        }

        /// <summary>
        /// The person opens the menu and chooses an item.
        /// </summary>
        internal void Choose(int index)
        {
            WillOpenMenu(Menu, new NSEvent());
            SelectItem(index);
            Activated?.Invoke(this, EventArgs.Empty);
        }
    }
}
