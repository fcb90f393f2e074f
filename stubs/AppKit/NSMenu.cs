// Stand-in for Xamarin.Mac's AppKit.NSMenu and NSMenuItem, which are not served here: a menu holds
// its items, and popping it up prints its item titles to the console, as the stand-in host prints
// what happens.
using System;
using System.Collections.Generic;
using CoreGraphics;

namespace AppKit
{
    public class NSMenu
    {
        private readonly List<NSMenuItem> _items = new List<NSMenuItem>();

        public NSMenu(string title)
        {
            Title = title;
        }

        public string Title { get; set; }

        public NSMenuItem[] Items => _items.ToArray();

        public void AddItem(NSMenuItem newItem)
        {
            _items.Add(newItem);
            newItem.Menu = this;
        }

        /// <summary>
        /// Shows the menu at a location in the view (the window when view is null), with the given
        /// item under the pointer.
        /// </summary>
        public void PopUpMenu(NSMenuItem item, CGPoint location, NSView view)
        {
            Console.WriteLine($"menu {Title} at {location.X:0},{location.Y:0}:");
            foreach (var menuItem in _items)
                Console.WriteLine((menuItem == item ? "> " : "  ") + menuItem.Title);
        }
    }

    public class NSMenuItem
    {
        public NSMenuItem() : this("")
        {
        }

        public NSMenuItem(string title)
        {
            Title = title;
        }

        public NSMenuItem(string title, ObjCRuntime.Selector selectorAction, string charCode) : this(title)
        {
            Action = selectorAction;
            KeyEquivalent = charCode;
        }

        /// <summary>
        /// The selector the item sends when it is chosen.
        /// </summary>
        public ObjCRuntime.Selector Action { get; set; }

        public string KeyEquivalent { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// The string that identifies the item.
        /// </summary>
        public string Identifier { get; set; }

        public NSImage Image { get; set; }

        public nint Tag { get; set; }

        /// <summary>
        /// The menu the item was added to; null until then.
        /// </summary>
        public NSMenu Menu { get; internal set; }

        public event EventHandler Activated;
    }
}
