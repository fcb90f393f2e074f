/*
 * Builds and handles macOS menus for waypoint icons and styles. Click handlers pop up a menu next
 * to the mouse pointer. Icon menu items are built from the .txt files in Patient/Icons and carry
 * the icon name as their Identifier. Choosing one passes that name to the map layer's waypoint
 * edit action, then redraws the route and re-renders the UI layer. All edits and redraws go
 * through Document.SharedInstance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using ALVATIA.Map;
using OMN3.Map;
using TelreTra.Map;
using TelreTra.Map.Tiles;
using SkiaSharp;
using Track = ALVATIA.Map.Track;

namespace TelreTra.Utils
{
    public static class StylesHelper
    {
        private static SKPoint startPoint;
        private static MapRect _screenMapRect;
        private static float AbsoluteZoom;

        /// <summary>
        /// Pops up the styles menu for a waypoint on a route, calling PopulateStylesMenu with
        /// isRoute true.
        /// </summary>
        public static void WaypointIconOnRouteClicked(object sender, EventArgs e)
        {



            // Adding the item to a new menu sets its Menu property, which the pop-up call below
            // uses.
            var menu = new NSMenuItem();
            new NSMenu("").AddItem(menu);

            PopulateStylesMenu(menu, true);

            // Places the menu 15 points right of the pointer, and sets its vertical position to
            // the main window height minus the pointer's y, plus 17; for example, a pointer at
            // (400, 300) with a 900-high window gives (415, 617).
            menu.Menu.PopUpMenu(menu, new CoreGraphics.CGPoint(NSEvent.CurrentMouseLocation.X + 15, NSApplication.SharedApplication.MainWindow.Frame.Size.Height - NSEvent.CurrentMouseLocation.Y + 17), null);



        }

        public static void WaypointIconOnRouteClearClicked(object sender, EventArgs e)
        {
            // Clears the icon by passing a null name with true as the third argument, where
            // WaypointIconClearClicked relies on the edit action's default arguments.
            Document.SharedInstance.mapLayer.waypointEditAction(OMN3.EditAction.Icon, null, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async void itemClicked(object sender, EventArgs e)
        {
            await HandleItemClicked(sender, false);

            // Waits 50 ms after the edit, redraws the whole route, and queues the map and overlay
            // layers before asking the UI layer to re-render.
            await Task.Delay(50);
            Document.SharedInstance.mapLayer.FullRedrawOfRoute();
            Document.SharedInstance.uiLayer.QueueUpdate(DrawingLayers.Map);
            Document.SharedInstance.uiLayer.QueueUpdate(DrawingLayers.Overlays);
            Document.SharedInstance.uiLayer.ReRenderUILayer();

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async void itemClickedForMap(object sender, EventArgs e)
        {
            await HandleItemClicked(sender, true);

            await Task.Delay(50);
            Document.SharedInstance.mapLayer.FullRedrawOfRoute();
            Document.SharedInstance.uiLayer.QueueUpdate(DrawingLayers.Map);
            Document.SharedInstance.uiLayer.QueueUpdate(DrawingLayers.Overlays);
            Document.SharedInstance.uiLayer.ReRenderUILayer();

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async static Task<AppKit.NSMenu> GetWaypointMenu()
        {
            var result = new AppKit.NSMenu("");

            var documents = new List<string>();

            documents = Directory.GetFiles("Patient/Icons", "*.txt").ToList();

            foreach (var line in documents)
            {
                // Takes the text after the last directory separator; with no separator LastIndexOf
                // returns -1, so nameStart is 0 and the whole path is kept.
                var nameStart = line.LastIndexOf(Path.DirectorySeparatorChar.ToString()) + 1;



                var action = line.Substring(nameStart, line.Length - nameStart);

                var lastIndexOfDot = action.LastIndexOf(".");
                // The length expression reduces to lastIndexOfDot, so the extension is dropped:
                // "Patient/Icons/flag.txt" becomes "flag".
                action = action.Substring(0, action.Length - (action.Length - lastIndexOfDot));

                IconPool.GetCompleteImage(action);

                // Items have an empty title and show only a 35x35 image of the icon; the icon's
                // name is kept as the item's Identifier.
                var waypointIcon = new NSMenuItem("")
                {
                    Identifier = action,
                    Image = ImageHelper.ImageFromSkBitmap(await IconPool.GetCompleteImage(action), new CoreGraphics.CGSize(35, 35)),
                };

                waypointIcon.Activated += StylesHelper.itemClicked;

                result.AddItem(waypointIcon);
            }

            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void PopulateStylesMenu(AppKit.NSMenuItem waypointStyleItem, bool isRoute)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void PopulateLineStyles(AppKit.NSMenuItem routeLineStyleItem, bool isRoute)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void WaypointStyleOnRouteClicked(object sender, EventArgs e)
        {
            var nsMenuItem = (NSMenuItem)sender;
            var color = (PenColor)(int)nsMenuItem.Tag;

            Document.SharedInstance.mapLayer.waypointEditAction(OMN3.EditAction.Style, color.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void RouteLineStyleClicked(object sender, EventArgs e)
        {
            var nsMenuItem = (NSMenuItem)sender;
            var color = (PenColor)(int)nsMenuItem.Tag;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SegmentLineStyleClicked(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void WaypointIconClicked(object sender, EventArgs e)
        {
            var menu = new NSMenuItem();
            new NSMenu("").AddItem(menu);

            PopulateStylesMenu(menu, false);

            menu.Menu.PopUpMenu(menu, new CoreGraphics.CGPoint(NSEvent.CurrentMouseLocation.X + 15, NSApplication.SharedApplication.MainWindow.Frame.Size.Height - NSEvent.CurrentMouseLocation.Y + 17), null);

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void WaypointIconClearClicked(object sender, EventArgs e)
        {
            // Clears the icon, leaving the remaining arguments of the edit action at their
            // defaults.
            Document.SharedInstance.mapLayer.waypointEditAction(OMN3.EditAction.Icon);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void WaypointStyleClicked(object sender, EventArgs e)
        {

            var menu = new NSMenuItem();
            new NSMenu("").AddItem(menu);

            PopulateLineStyles(menu, false);

            menu.Menu.PopUpMenu(menu, new CoreGraphics.CGPoint(NSEvent.CurrentMouseLocation.X + 15, NSApplication.SharedApplication.MainWindow.Frame.Size.Height - NSEvent.CurrentMouseLocation.Y + 17), null);

        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async static Task HandleItemClicked(object sender, bool fromMap)
        {
            var nsMenuItem = (NSMenuItem)sender;

            var action = nsMenuItem.Identifier;


            await Document.SharedInstance.mapLayer.waypointEditAction(OMN3.EditAction.Icon, action, fromMap);

            return;
        }


    }

}
