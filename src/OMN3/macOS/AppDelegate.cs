/*
 * Builds the main window with a hidden title, a transparent titlebar and a toolbar driven by
 * ToolbarDelegate, and installs a menu whose items send selectors handled by the [Action] methods
 * here. On launch it loads the Forms App with a DispatchAdapter over this delegate, then shows the
 * window. On termination it awaits the closing of all Realm stores.
 */
using AppKit;
using Foundation;
using Xamarin.Forms;
using OMN3.Controls;
using TelreTra.Interfaces;
using TelreTra.DataObject;
using SkiaSharp.Views.Forms;
using OMN3.macOS.Services;
using OMN3.Utils;

namespace OMN3.macOS
{
	[Register("AppDelegate")]
	public class AppDelegate : Xamarin.Forms.Platform.MacOS.FormsApplicationDelegate
	{

		/// <summary>
		/// Created once in the constructor and returned by MainWindow.
		/// </summary>
		readonly NSWindow _window; bool isComingFromMenu = false;

		public AppDelegate()
		{
			var style = NSWindowStyle.Closable | NSWindowStyle.Resizable | NSWindowStyle.Titled | NSWindowStyle.FullSizeContentView;
			// Origin at x 200, y 1000, with a size of 1000 × 600 points.
			var rect = new CoreGraphics.CGRect(200, 1000, 1000, 600);
			_window = new NSWindow(rect, style, NSBackingStore.Buffered, false);
			_window.Title = "OzMapNav";
			_window.TitleVisibility = NSWindowTitleVisibility.Hidden;

			_window.TitlebarAppearsTransparent = true;
			_window.MinSize = new CoreGraphics.CGSize(1000, 500);
			_window.StickyWindow = true;
			// Saving the frame under the title lets a saved position and size from an earlier run
			// replace the rect above.
			_window.SetFrameAutosaveName(_window.Title);

			var myWindowDelegate = new MyWindowDelegate();
			_window.Delegate = myWindowDelegate;

			NSApplication.SharedApplication.MainMenu = this.MainMenu;

			// The identifier given here is the toolbar's own name and is unrelated to the item
			// identifiers.
			var toolbar = new NSToolbar(ToolbarDelegate.toolbarItemMaps);
			toolbar.ShowsBaselineSeparator = false;
			toolbar.Delegate = new ToolbarDelegate();
			toolbar.AllowsUserCustomization = false;
			toolbar.AutosavesConfiguration = false;
			toolbar.DisplayMode = NSToolbarDisplayMode.Icon;
			_window.Toolbar = toolbar;

			// Set before DidFinishLaunching creates the App, so the App already sees these
			// heights.
			App.StatusBarHeight = 40;
			App.BottomBarHeight = 80;
			
		}

		public override NSWindow MainWindow
		{
			get { return _window; }
		}

		/// <summary>
		/// The menu bar, an item for each action below.
		/// </summary>
		NSMenu MainMenu
		{
			get
			{
				var menu = new NSMenu("OzMapNav");
				// Each tuple gives the title, the selector the item sends, and its key equivalent.
				// An empty key gives no shortcut. The selectors must match the [Action] names
				// below, or the item does nothing.
				foreach (var (title, selector, key) in new[]
				{
					("Print", "printOMN:", "p"), ("Help", "helpOMN:", "?"), ("Zoom In", "zoomIn:", "+"), ("Zoom Out", "zoomOut:", "-"),
					("Manage Maps", "manageMaps:", "m"), ("GPX Manager", "gpxManager:", "g"), ("GPX Editor", "gpxEditor:", "e"),
					("Waypoint Style Manager", "waypointStyleManager:", ""), ("Line Style Manager", "lineStyleManager:", ""),
					("Icon Manager", "iconManager:", "i"), ("Settings", "settings:", ","), ("Find", "find:", "f"), ("Quit", "quit:", "q")
				})
					menu.AddItem(new NSMenuItem(title, new ObjCRuntime.Selector(selector), key));
				return menu;
			}
		}

		public override void DidFinishLaunching(NSNotification notification)
		{
			// The App receives a DispatchAdapter over this delegate, so shared code can run work
			// on the main thread.
			LoadApplication(new App(new DispatchAdapter(this)));
			_window.MakeKeyAndOrderFront(this);
			base.DidFinishLaunching(notification);

			// Registered only after launch, so exceptions raised before this point are not logged
			// here.
			System.AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
		}

		public override async void WillTerminate(NSNotification notification)
		{
			await RealmHelper.Instance.CloseAllAsync();
		}

		/// <summary>
		/// Only writes the message to debug output; this does not stop the process from
		/// terminating.
		/// </summary>
		void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
		{
			var exception = e.ExceptionObject as System.Exception;

			// log exception
			System.Diagnostics.Debug.WriteLine(exception.Message);
		}

		[Action("printOMN:")]
		public void printAction(NSObject sender)
		{
			// Same call as the toolbar's print item.
			App.rtbPrinter.EnableKRT2Printer();
		}

		[Action("helpOMN:")]
		public void helpAction(NSObject sender)
		{
		}

		/// <summary>
		/// Both zoom actions change the map's level of detail by one.
		/// </summary>
		[Action("zoomIn:")]
		public void zoomInAction(NSObject sender)
		{
			// Each zoom change is followed by SpeedRender(false) on the same map.
			StaticDataNew.Map.Zoom += 1;
			StaticDataNew.Map.SpeedRender(false);
		}

		[Action("zoomOut:")]
		public void zoomOutAction(NSObject sender)
		{
			StaticDataNew.Map.Zoom -= 1;
			StaticDataNew.Map.SpeedRender(false);
		}

		/// <summary>
		/// Terminate runs WillTerminate, which closes the stores.
		/// </summary>
		[Action("quit:")]
		public void quitAction(NSObject sender)
		{
			NSApplication.SharedApplication.Terminate(null);
		}
		[Action("manageMaps:")]
		public async void manageMapsAction(NSObject sender)
		{
			// This action awaits the dialog; most of the others below discard the task, so they
			// return at once and do not observe its exceptions.
			await App.ShowManageMapsAsync();
		}
		[Action("gpxManager:")]
		public void gpxManagerAction(NSObject sender)
		{
			_ = App.ShowGpxManagerAsync();
		}
		[Action("gpxEditor:")]
		public void gpxEditorAction(NSObject sender)
		{
			App.ShowGpxEditor();
		}
		[Action("waypointStyleManager:")]
		public void waypointStyleManagerAction(NSObject sender)
		{
			_ = App.ShowWpStyleManagerAsync();
		}
		[Action("lineStyleManager:")]
		public void lineStyleManagerAction(NSObject sender)
		{
			_ = App.ShowLineStyleManagerAsync();
		}

		[Action("iconManager:")]
		public void iconManagerAction(NSObject sender)
		{
			_ = App.ShowIconManagerAsync();
		}
		[Action("settings:")]
		public void settingsAction(NSObject sender)
		{
			_ = App.ShowSettingsAsync();
		}
		[Action("find:")]
		public void findAction(NSObject sender)
		{
			App.ShowFindWindow();
		}
	}
}
