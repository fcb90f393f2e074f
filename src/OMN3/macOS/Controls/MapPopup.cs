using AppKit;
using Foundation;
using System;
using ObjCRuntime;
using System.Collections.Generic;
using OMN3.Services.HostedServices.Mapping;
using OMN3.Utils;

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
		/// <summary>
		/// Lists the installed map types, the one the map shows selected.
		/// </summary>
		public void UpdateItems()
		{
			_mapTypes = MapPlugin.InstalledMapTypes();
			RemoveAllItems();
			foreach (var mapType in _mapTypes)
				AddItem(mapType.Name);
			SelectItem(_mapTypes.FindIndex(m => m.Id == StaticDataNew.Map?.MapTypeId));
		}

		private List<(int Id, string Name)> _mapTypes = new List<(int Id, string Name)>();

		/// <summary>
		/// The map type of the item chosen; 0 for none.
		/// </summary>
		public int SelectedMapTypeId => IndexOfSelectedItem >= 0 && IndexOfSelectedItem < _mapTypes.Count ? _mapTypes[(int)IndexOfSelectedItem].Id : 0;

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
