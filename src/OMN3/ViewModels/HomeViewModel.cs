/*
 * Holds the home page's state: whether each side panel is shown and which panel type it shows, the
 * find and grid-editor switches, and the child view models it is handed. Most of these are set
 * from outside and only stored here. The search and waypoint-editing view models are fetched from
 * the IoC container by their settings keys when the object is built. The two panel headers are
 * derived from the current panel types.
 */
using OMN3.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ALVATIA.Map;
using ALVATIA.Util;
using Caliburn.Micro;
using OMN3.Models;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
	public class HomeViewModel : BaseViewModel
	{
		private bool showFind;
		private bool showGE;
		private GMViewModel gm;
		private ManageMapsViewModel mm;
		private IconManagerViewModel iconVM;
		private SettingsPanelViewModel settingsPanelVM;
		private bool showRightPanel;
		private bool showLeftPanel;
		private PanelType currentLeftPanel;
		private PanelType currentRightPanel;
		private int leftPanelRowSpan;
		
		public HomeViewModel()
		{
			Title = "Home";
		}

		public string Title { get; set; }

		public GMViewModel GMVM
		{
			set => gm = value;
		}

		public ManageMapsViewModel MM
		{
			set => mm = value;
		}
		
		public SMViewModel SMVM { get; } = IoC.Get<SMViewModel>(GlobalSettings.SearchManagerViewModel);

		public IconManagerViewModel IconVM
		{
			set => iconVM = value;
		}

		public SettingsPanelViewModel SettingsPanelVM
		{
			set => settingsPanelVM = value;
		}

		public bool ShowRightPanel
		{
			set => showRightPanel = value;
		}

		public bool ShowLeftPanel
		{
			set => showLeftPanel = value;
		}

		public bool ShowFind
		{
			set => showFind = value;
		}
		
		public bool ShowGE
		{
			set => showGE = value;
		}
		
		public PanelType CurrentLeftPanel
		{
			set => currentLeftPanel = value;
		}
		
		public PanelType CurrentRightPanel
		{
			set => currentRightPanel = value;
		}
		
		/// <summary>
		/// Read from GlobalSettings on each get rather than stored, so it follows later changes to
		/// the setting.
		/// </summary>
		public bool IsSyncButtonVisible => GlobalSettings.IsLinuxMap;

		/// <summary>
		/// True only while the current game type is RTW, checked afresh on each get.
		/// </summary>
		public bool IsRTW => GlobalSettings.CurrentGame == GIFinder.GameType.RTW;

		public EditWaypointViewModel EditWaypointVM { get; } = IoC.Get<EditWaypointViewModel>(GlobalSettings.EditWaypointViewModel);
		
		private void GpxManagerOnGpxSelectionEventUpdate()
		{
		}

		public string LeftPanelHeader
		{
			get
			{
				// Maps the left panel's type to its title. A type not listed here, including the
				// enum's default, gives an empty header.
				switch (currentLeftPanel)
				{
					case PanelType.GridEditor:
						return "Grid Editor";
					case PanelType.MapManager:
						return "Manage Maps";
					case PanelType.IconManager:
						return "Manage Icons";
					case PanelType.SearchManager:
						return "Search";
				}

				return ""; 
			}
		}
		
		public string RightPanelHeader
		{
			get
			{
				// Uses the same mapping as LeftPanelHeader, but for the right panel, so a new
				// panel type needs a case in both switches.
				switch (currentRightPanel)
				{
					case PanelType.GridEditor:
						return "Grid Editor";
					case PanelType.MapManager:
						return "Manage Maps";
					case PanelType.IconManager:
						return "Manage Icons";
					case PanelType.SearchManager:
						return "Search";
				}

				return ""; 
			}
		}

		public int LeftPanelRowSpan {
			set => leftPanelRowSpan = value;
		}
	}
}
