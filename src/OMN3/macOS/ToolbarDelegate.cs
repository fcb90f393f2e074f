using System;
using AppKit;
using Foundation;
using OMN3.macOS.Controls;

namespace OMN3.macOS
{
	/// <summary>
	/// The identifier fields are static readonly with no initialiser here, so they stay null.
	/// </summary>
	public class ToolbarDelegate : NSToolbarDelegate
	{
		public static readonly string toolbarItemPrint;
		public static readonly string toolbarItemRTW;
		public static readonly string toolbarItemPE;
		public static readonly string toolbarItemFind;
		public static readonly string toolbarItemMaps;

		private MapPopup mapPopup;
		private NSToolbar toolbar;
		private bool gridInitialzed;

		/// <summary>
		/// Export maps this to the Objective-C toolbar notification selector.
		/// </summary>
		[Export("toolbarWillAddItem:")]
		public override void WillAddItem(NSNotification notification)
		{
		}

		public override void DidRemoveItem(NSNotification notification)
		{
		}

		private void PopupBtn_Activated(object sender, EventArgs e)
		{
		}

		[Action("printItem:")]
		public void PrintAction(NSObject sender)
		{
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
		}
	}
}
