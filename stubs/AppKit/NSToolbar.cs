// Stand-in for Xamarin.Mac's AppKit toolbar (NSToolbar, NSToolbarItem, NSToolbarDelegate), which
// is not served here: when its delegate is set, the toolbar asks it for its default item
// identifiers and an item for each, as AppKit does, and tells it as each item is added.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public enum NSToolbarDisplayMode : ulong
    {
        Default = 0,
        IconAndLabel = 1,
        Icon = 2,
        Label = 3
    }

    public class NSToolbar : NSObject
    {
        private readonly List<NSToolbarItem> _items = new List<NSToolbarItem>();
        private NSToolbarDelegate _delegate;

        public NSToolbar(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }

        public bool ShowsBaselineSeparator { get; set; }

        public bool AllowsUserCustomization { get; set; }

        public bool AutosavesConfiguration { get; set; }

        public NSToolbarDisplayMode DisplayMode { get; set; }

        public NSToolbarItem[] Items => _items.ToArray();

        public NSToolbarDelegate Delegate
        {
            get => _delegate;
            set
            {
                _delegate = value;
                _items.Clear();
                if (value == null)
                    return;
                foreach (var identifier in value.DefaultItemIdentifiers(this))
                {
                    var item = value.WillInsertItem(this, identifier, true);
                    if (item == null)
                        continue;
                    _items.Add(item);
                    value.WillAddItem(new NSNotification());
                }
            }
        }
    }

    public class NSToolbarItem : NSObject
    {
        public NSToolbarItem(string itemIdentifier)
        {
            Identifier = itemIdentifier;
        }

        public string Identifier { get; }

        public string Label { get; set; }

        public NSImage Image { get; set; }

        public NSView View { get; set; }

        /// <summary>
        /// The selector the item sends when it is clicked.
        /// </summary>
        public ObjCRuntime.Selector Action { get; set; }

        public NSObject Target { get; set; }
    }

    public class NSToolbarDelegate : NSObject
    {
        public virtual string[] DefaultItemIdentifiers(NSToolbar toolbar) => new string[0];

        public virtual string[] AllowedItemIdentifiers(NSToolbar toolbar) => new string[0];

        public virtual NSToolbarItem WillInsertItem(NSToolbar toolbar, string itemIdentifier, bool willBeInserted) => null;

        public virtual void WillAddItem(NSNotification notification)
        {
        }

        public virtual void DidRemoveItem(NSNotification notification)
        {
        }
    }
}
