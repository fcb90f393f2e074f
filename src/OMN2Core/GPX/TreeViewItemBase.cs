using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ALVATIA.Map;
using OMN3.Interfaces;
using TelreTra.Map;
using TelreTra.Map.Tiles;
using TelreTra.Utils;
using OMN2Core;
using OMN2Core.GPX.GPX11;
using OMN3Core.socket;
using Xamarin.Forms;

namespace OMN2Core.GPX
{
	public abstract partial class TreeViewItemBase : Statistics, IGMItem, INotifyPropertyChanged
	{
		[XmlIgnore]
		public ID Id;

		[XmlIgnore]
		public abstract TreeNodeType NodeType { get; }

		[XmlIgnore]
		public abstract String name { get; set; }

		/// <summary>
		/// Parents show the expand icon, leaves the item icon.
		/// </summary>
		[XmlIgnore]
		public string DisplayedImage { get => IconPool.getIconPath(IsParent ? "expand_blue.png" : @"item.png"); }

		[XmlIgnore]
		public abstract DirtyCollection<TreeViewItemBase> Children { get; set; }
		
		private bool isSelected;

		[XmlIgnore]
		public bool IsSelected 
		{ 
			set
			{
				// Skips notification when nothing changes, so bindings are not refreshed for no
				// reason.
				if (isSelected == value) return;
				isSelected = value;
				NotifyPropertyChanged("IsSelected");
				// FontWeight is raised as well because its display depends on selection.
				NotifyPropertyChanged("FontWeight");
			}
		}

		private bool isExpanded;

		[XmlIgnore]
		public bool IsExpanded 
		{ 
			set
			{
				if (isExpanded == value) return;
				if (value)
				{
					// Expanding a child of that points file flips the show-all flag and refills
					// the list, so every expansion toggles it again.
					if (ThirdPartyAction.ForwardDataPoints1.Count > 0 && this.Parent != null && ((TreeViewItemBase)this.Parent).name.ToLower() == "bspointsinyourarea.xml")
					{
						R.showAllDataPoints = !R.showAllDataPoints;
						BspointsFill1.loadbspointsinyourareaFromUnsortedData();

						foreach (ForwardData bs in ThirdPartyAction.ForwardDataPoints1)
						{
							if (bs.gpx != null)
							{
								// Loaded point files are forced visible so the refilled points
								// appear on the map.
								bs.gpx.isVisible = true;
							}
						}
					}
				}

				// The state is stored after the refill so listeners notified below see the new
				// data.
				isExpanded = value;
				
				NotifyPropertyChanged("IsExpanded");
				// Expanded is derived from isExpanded, so its icon binding needs its own notice.
				NotifyPropertyChanged("Expanded");
			}
		}

		/// <summary>
		/// An item counts as a parent only when some filtered child list is non-empty.
		/// </summary>
		public bool IsParent { get => Filtered_Waypoints.Count > 0 || Filtered_Routes.Count > 0 || Filtered_Tracks.Count > 0; }

		[XmlIgnore]
		public string Expanded { get => isExpanded ? "TreeExpanded.png" : @"TreeCollapsed.png"; }

		private bool mouseOver = false;

		[XmlIgnore]
		public bool MouseOver
		{ 
			set
            {
				if (mouseOver == value) return;
				mouseOver = value;
				
				// Hover changes only the visibility of the item's layout.
				NotifyPropertyChanged("IsLayoutVisible");
            }
		}

		private Command _commandJump;

		[XmlIgnore]
		public Command CommandJump { set { _commandJump = value; } }

		private Command _commandItemTapped;

		[XmlIgnore]
		public Command CommandItemTapped { set { _commandItemTapped = value; } }
		
		public event PropertyChangedEventHandler PropertyChanged;

		bool _showOnMap;

		[XmlIgnore]
		public bool ShowOnMap { set => _showOnMap = value; }

		// Create the OnPropertyChanged method to raise the event 
		public void NotifyPropertyChanged(string propName)
		{
			// No subscribers means no event, and no exception.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
		}

		private async void showTapped()
		{
			object type = waypointImportType();
			// Only a non-null import type opens the map; it must be a string array or the cast
			// throws.
			if (type != null)
			{
				mapUtil.showMap((String[])type);
			}
		}

		private async void itemTapped()
		{
			// Tapping only ever expands; a second tap does not collapse.
			if (!isExpanded) this.IsExpanded = true;
		}
	}
}
