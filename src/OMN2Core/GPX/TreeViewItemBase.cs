using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using ALVATIA.Map;
using OMN3.Interfaces;
using TelreTra.Map;
using TelreTra.Map.Tiles;
using TelreTra.Utils;
using OMN2Core;
using OMN2Core.GPX.GPX11;
using TelreTra.socket;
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
			get => isSelected;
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
			get => isExpanded;
			set
			{
				if (isExpanded == value) return;
				if (value)
				{
					// Expanding a child of that points file flips the show-all flag and refills
					// the list, so every expansion toggles it again.
					if (ThirdPartyAction.ForwardDataPoints1.Count > 0 && this.Parent != null && this.Parent.name.ToLower() == "bspointsinyourarea.xml")
					{
						R.showAllDataPoints = !R.showAllDataPoints;
						BspointsFill1.loadbspointsinyourareaFromUnsortedData();

						foreach (ForwardData bs in ThirdPartyAction.ForwardDataPoints1)
						{
							if (bs.gpx != null)
							{
								// Loaded point files are forced visible so the refilled points
								// appear on the map.
								bs.gpx.ShowOnMap = true;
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
			get => mouseOver;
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
		public bool ShowOnMap { get => _showOnMap; set => _showOnMap = value; }

		// Create the OnPropertyChanged method to raise the event 
		public void NotifyPropertyChanged(string propName)
		{
			// No subscribers means no event, and no exception.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
		}

		[XmlIgnore]
		public TreeViewItemBase Parent { get; set; }

		/// <summary>
		/// The children of each kind that are not deleted.
		/// </summary>
		[XmlIgnore]
		public List<Waypoints> Filtered_Waypoints => Children?.OfType<Waypoints>().Where(x => !x.IsDeleted).ToList() ?? new List<Waypoints>();

		[XmlIgnore]
		public List<Route> Filtered_Routes => Children?.OfType<Route>().Where(x => !x.IsDeleted).ToList() ?? new List<Route>();

		[XmlIgnore]
		public List<Track> Filtered_Tracks => Children?.OfType<Track>().Where(x => !x.IsDeleted).ToList() ?? new List<Track>();

		protected string _name;

		[XmlIgnore]
		public string id;

		[XmlIgnore]
		public int OID;

		/// <summary>
		/// The id of the GPX this node belongs to.
		/// </summary>
		[XmlIgnore]
		public ID GPX_ID;

		protected DirtyCollection<TreeViewItemBase> _children;

		/// <summary>
		/// A deleted node stays in its list, greyed out, until its file is saved.
		/// </summary>
		[XmlIgnore]
		public bool IsDeleted { get; set; }

		[XmlIgnore]
		public ID ParentId { get; set; }

		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler Changed;

		protected void RaiseChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			Changed?.Invoke(sender, e);
		}

		/// <summary>
		/// Saves the file of the GPX this node belongs to.
		/// </summary>
		public void Save()
		{
			var gpx = this as ALVATIA.Map.GPX ?? GPXManager.GPXS?.FirstOrDefault(x => x.Id == GPX_ID);
			gpx?.FileSave();
		}

		public void SaveChildren()
		{
			foreach (var child in _children?.ToList() ?? new List<TreeViewItemBase>())
				child.Save();
		}

		/// <summary>
		/// The node as the editor's tree shows it: indented by its parents, marked when selected
		/// or deleted.
		/// </summary>
		public override string ToString()
		{
			int depth = 0;
			for (var parent = Parent; parent != null; parent = parent.Parent)
				depth++;
			return new string(' ', depth * 2) + name + (IsDeleted ? " (deleted)" : "") + (IsSelected ? " *" : "");
		}

		/// <summary>
		/// Tells the bound controls that every property may have changed.
		/// </summary>
		public void UpdateControls()
		{
			NotifyPropertyChanged(string.Empty);
		}

		/// <summary>
		/// The files a node of an imported waypoint file stands for, or null for any other node.
		/// </summary>
		private object waypointImportType()
		{
			return name != null && name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? new[] { name } : null;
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
