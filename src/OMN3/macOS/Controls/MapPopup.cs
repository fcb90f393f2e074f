using AppKit;
using Foundation;
using System;
using ObjCRuntime;

namespace OMN3.macOS.Controls
{
	[Foundation.RegisterAttribute("MapPopup")]
	public class MapPopup : NSPopUpButton
	{
		/// <summary>
		/// Items are refreshed each time the menu is about to open, before the base class shows it.
		/// </summary>
		public override void WillOpenMenu(NSMenu menu, NSEvent theEvent)
		{
			UpdateItems(); 
			base.WillOpenMenu(menu, theEvent);
		}
		public void UpdateItems()
		{
		}

		public MapPopup(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public MapPopup(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		public MapPopup()
		{
		}
	}
}
