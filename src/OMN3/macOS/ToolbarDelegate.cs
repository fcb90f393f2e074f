/*
 * Supplies the five toolbar items, each labelled with its identifier. The map item holds a
 * MapPopup whose choice switches the map type. The other items send selectors to the action
 * methods below, with this delegate as their target. The same list serves as both the default and
 * the allowed items.
 */
using System;
using AppKit;
using Foundation;
using OMN3.macOS.Controls;
using OMN3.Utils;

namespace OMN3.macOS
{
	/// <summary>
	/// The main window's toolbar: print, RTW, PE, find and the map list.
	/// </summary>
	public class ToolbarDelegate : NSToolbarDelegate
	{
		/// <summary>
		/// Each identifier also serves as its item's label.
		/// </summary>
		public static readonly string toolbarItemPrint = "Print";
		public static readonly string toolbarItemRTW = "RTW";
		public static readonly string toolbarItemPE = "PE";
		public static readonly string toolbarItemFind = "Find";
		public static readonly string toolbarItemMaps = "Maps";

		/// <summary>
		/// Set when the map item is inserted; it always refers to the most recently created popup.
		/// </summary>
		private MapPopup mapPopup;
		private NSToolbar toolbar;
		private bool gridInitialzed;

		public override string[] DefaultItemIdentifiers(NSToolbar toolbar)
		{
			return new[] { toolbarItemPrint, toolbarItemRTW, toolbarItemPE, toolbarItemFind, toolbarItemMaps };
		}

		public override string[] AllowedItemIdentifiers(NSToolbar toolbar)
		{
			return DefaultItemIdentifiers(toolbar);
		}

		public override NSToolbarItem WillInsertItem(NSToolbar toolbar, string itemIdentifier, bool willBeInserted)
		{
			// Keeps the toolbar from the latest call.
			this.toolbar = toolbar;
			var item = new NSToolbarItem(itemIdentifier) { Label = itemIdentifier, Target = this };
			if (itemIdentifier == toolbarItemMaps)
			{
				mapPopup = new MapPopup();
				mapPopup.Activated += PopupBtn_Activated;
				item.View = mapPopup;
			}
			else
			{
				// Any identifier other than the print, RTW and PE identifiers falls through to
				// findItem:.
				item.Action = new ObjCRuntime.Selector(itemIdentifier == toolbarItemPrint ? "printItem:"
					: itemIdentifier == toolbarItemRTW ? "rtwItem:" : itemIdentifier == toolbarItemPE ? "peItem:" : "findItem:");
			}
			return item;
		}

		[Export("toolbarWillAddItem:")]
		public override void WillAddItem(NSNotification notification)
		{
		}

		public override void DidRemoveItem(NSNotification notification)
		{
		}

		/// <summary>
		/// The map shows the map type chosen in the map list.
		/// </summary>
		private void PopupBtn_Activated(object sender, EventArgs e)
		{
			// Zero means no listed item is selected, for example when the list is empty, so the
			// map is left unchanged; a map type whose id is 0 cannot be chosen.
			if (mapPopup.SelectedMapTypeId != 0)
				StaticDataNew.Map?.ChangeMap(mapPopup.SelectedMapTypeId);
		}

		[Action("printItem:")]
		public void PrintAction(NSObject sender)
		{
			// Same call as the menu's Print item.
			App.rtbPrinter.EnableKRT2Printer();
		}

		[Action("rtwItem:")]
		public void RTWAction(NSObject sender)
		{
		}

		[Action("peItem:")]
		public void PEAction(NSObject sender)
		{
		}

		[Action("findItem:")]
		public void FindAction(NSObject sender)
		{
			App.ShowFindWindow();
		}
	}
}
