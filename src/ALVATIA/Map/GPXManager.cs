using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using TelreTra.Utils;
using TelreTra.OGrids;
using OMN2Core.GPX;
using TelreTra;
using Xamarin.Forms;
using TelreTra.Interfaces;

namespace ALVATIA.Map
{
    public static partial class GPXManager
    {
        private const int maxSlots = 5;
        public delegate void GPXSelectionUpdate();
        public delegate void GPXSelectedItemUpdatedWpStyle(ALVATIA.Models.WpStyle aWpStyle);
        public delegate void GPXSelectedItemUpdatedLineStyle(ALVATIA.Models.LineStyle aLineStyle);
        public delegate Task RefreshGEGridDelegate();
        public delegate Task RefreshGEInfoDelegate();
        public static event GPXSelectedItemUpdatedWpStyle GPXSelectedItemUpdatedEventWpStyle;
        public static event GPXSelectedItemUpdatedLineStyle GPXSelectedItemUpdatedEventLineStyle;
        public static event GPXSelectionUpdate GPXSelectionEventUpdate;
        public static Action RefreshGEColumns;
        /// <summary>
        /// Counts, distances and segment durations are refreshed through this delegate.
        /// ClearAllStats invokes it without awaiting the returned Task.
        /// </summary>
        public static RefreshGEInfoDelegate RefreshGEInfo;   // cnt, dist, Seg Durations etc
        /// <summary>
        /// Refreshes the time span, segment distance and segment speed columns. ClearAllStats
        /// invokes it without awaiting, so the grid may finish refreshing after the method returns.
        /// </summary>
        public static RefreshGEGridDelegate RefreshGEGrid;  // TimeSpan, Seg Dist,  Seg Speed columns etc
        private static ID _lastSelectedCollection;
        private static Waypoint _lastSelectedWaypoint;
        /// <summary>
        /// Holds the last selected id so the overlay page does not have to be consulted as often.
        /// </summary>
        private static ID _lastIdSelected;       // as to avoid needing the @overlaypage as often
        public static bool IsWaypoint;
        public static bool IsRoutePoint;
        public static bool IsTrackPoint;
        /// <summary>
        /// Guards removal of a loaded GPX and its waypoints so that two callers cannot drop entries
        /// from GPXS and Waypoints at the same time.
        /// </summary>
        private static readonly object GPXDictionaryLock = new object();
        private static IGPSConnectionService _gpsConnectionService;
        private static readonly SemaphoreSlim saveAccess = new SemaphoreSlim(1, 1);
        private static readonly SemaphoreSlim access = new SemaphoreSlim(1, 1);


        private static DirtyCollection<GPX> _gpxs = new DirtyCollection<GPX>();
        private static DirtyCollection<Waypoint> _waypoints = new DirtyCollection<Waypoint>();
        public static DirtyCollection<GPX>GPXS { get { return _gpxs; } set { _gpxs = value; } }
        public static DirtyCollection<Waypoint> Waypoints { get { return _waypoints; } set { _waypoints = value; } }
        public static bool GPXOMN1StripExtensions { get; }

        public static void SelectByIdForGE()
        {
            // Nothing has been selected in the list view yet, so there is nothing to re-select.
            if(!(_lastSelectedCollection is null))
                SelectItemById(_lastSelectedCollection);
        }

        /// <summary>
        /// Clears every selection flag, then notifies listeners once, so subscribers see the fully
        /// cleared state rather than each individual change.
        /// </summary>
        public static void ClearSelection()
        {
            UnSelectAll();
            GPXManager.GPXSelectionEventUpdate?.Invoke();
        }

        public static void SelectItemById(ID aId)
        {
            // The clear runs synchronously, but the new selection is queued to the main thread.
            // Observers therefore briefly see an empty selection, and hear again when the new one
            // arrives.
            GPXManager.ClearSelection();

            Device.BeginInvokeOnMainThread(() =>
            {
                var gpxsWithId = GPXManager.GPXS.Where(x => x.Id == aId);
                if (gpxsWithId.Any<GPX>())
                    foreach (GPX gpx in gpxsWithId)
                        gpx.IsSelected = true;


                // Runs after the GPX flags are set and before the waypoint flags, so the track and
                // route points repaint their busy state from the new GPX selection.
                GPXManager.UpdateTrackAndRoutePoints();   // we need to do this so the 'busyness' will repaint

                var waypointsWithId = GPXManager.Waypoints.Where(x => x.Id == aId);
                if (waypointsWithId.Any<Waypoint>())
                    foreach (Waypoint waypoint in waypointsWithId)
                    {
                        waypoint.IsSelected = true;
                        // Band colour depends on IsSelected, so it is recomputed only after the
                        // flag changes.
                        waypoint.SetBandColor();
                    }

                GPXManager.GPXSelectionEventUpdate?.Invoke();
            });
        }

        /// <summary>
        /// Marshalled to the main thread because MouseOver drives bound map and list visuals.
        /// </summary>
        public static void MouseOverClearAll()
        {
            Device.BeginInvokeOnMainThread(() =>
                {
                    // ToList snapshots the matches before the flags are cleared, so the filter is
                    // not re-evaluated against items that have just changed.
                    GPXManager.GPXS.Where(x => x.MouseOver == true).ToList<GPX>().ForEach(x => x.MouseOver = false);
                    GPXManager.Waypoints.Where(x => x.MouseOver == true).ToList<Waypoint>().ForEach(x => x.MouseOver = false);
                });

        }

        public static void ResetParentsOnAllWaypoints()
        {
            Device.BeginInvokeOnMainThread(() =>
            { 
                // Where never returns null, so the null check cannot fail. An empty result simply
                // skips the loop.
                var waypointsWithParents = GPXManager.Waypoints.Where(x=>x.Parent != null) ;
                if (waypointsWithParents != null)
                    foreach (var wp in waypointsWithParents)
                        wp.Parent = null;
            });
        }

        

        /// <summary>
        /// Sets the icon both on individually selected points and on the points of the last
        /// selected list-view collection, then notifies listeners once.
        /// </summary>
        public  static void SetWpIconOnSelections(string aIconName)
        {
            SetWpIconOnSelectedObjects(aIconName);
            SetWpIconOnSelectedObjectsCollection(aIconName);     // for listview

            GPXManager.GPXSelectionEventUpdate?.Invoke();

        }

        /// <summary>
        /// All three point kinds take the same branch. If none of the flags is set, no collection
        /// icon is changed.
        /// </summary>
        public static void SetWpIconOnSelectedObjectsCollection(string aIconName)
        {
            ID lastSelectedTrvItem = _lastSelectedCollection;
            // Purpose of SetWpIconOnSelectedObjectsCollection() is for the ListView items
            // intially only waypoints so we will do trkpts, rtepts, wpts
            if (GPXManager.IsWaypoint)
                SetWpIconOnSelectedObjectsCollection(aIconName, lastSelectedTrvItem);
            else if( GPXManager.IsTrackPoint)
                SetWpIconOnSelectedObjectsCollection(aIconName, lastSelectedTrvItem);
            else if (GPXManager.IsRoutePoint)
                SetWpIconOnSelectedObjectsCollection(aIconName, lastSelectedTrvItem);

        }

        
        /// <summary>
        /// Only points whose ForeUnknown is null and whose symbol is still Unknown are given the
        /// new icon. Points that already have a symbol keep it.
        /// </summary>
        private static void SetWpIconOnSelectedObjectsCollection(string aIconName, ID aId)
        {
            // If selectedtrvview item is a gpx track or route etc That's easy fixed
            GPXManager.GPXS.Where(x => x.Id == aId).ToList<GPX>().ForEach(x => { x.IsDirty = true; x.TrackPoints.Where(trkpt => trkpt.ForeUnknown == null && trkpt.MapSymbol == OMN2.Enums.MapSymbols.Unknown).ToList<Waypoint>().ForEach(trkpt => { trkpt.MapSymbolString = aIconName; }); });
            // The GPX is marked dirty even when no route point matched, so a save is still
            // triggered.
            GPXManager.GPXS.Where(x => x.Id == aId).ToList<GPX>().ForEach(x => { x.IsDirty = true; x.RoutePoints.Where(rtept => rtept.ForeUnknown == null && rtept.MapSymbol == OMN2.Enums.MapSymbols.Unknown).ToList<Waypoint>().ForEach(rtept => { rtept.MapSymbolString = aIconName;}); });

            // If the selectedtreeview item is a trkseg or route  That's a little harder (foreach etc)
            foreach (GPX ogpx in GPXManager.GPXS.Where(x => x.Id == aId))
            {
                // The route is matched against the same id as its GPX. This loop only runs when a
                // route shares that id.
                foreach (Route route in ogpx.Routes.Where(x => x.Id == aId))
                {
                    if(route != null)
                        route.RoutePoints.Where(x => x.ForeUnknown == null && x.MapSymbol == OMN2.Enums.MapSymbols.Unknown).ToList<Waypoint>().ForEach(y => { y.MapSymbolString = aIconName; });

                    // Marks the GPX dirty for each matching route, whether or not any of its
                    // points changed.
                    ogpx.IsDirty = true; 
                }

                // The track is matched against the same id as its GPX. Segments inside it must
                // also carry that id to be updated.
                foreach (Track track  in ogpx.Tracks.Where(x => x.Id == aId))
                {
                    if(track != null)
                        track.trkseg.Where(x => x.Id == aId).ToList<trkseg>().ForEach(delegate (trkseg trkseg) { trkseg.TrackPoints.Where(x => x.ForeUnknown == null && x.MapSymbol == OMN2.Enums.MapSymbols.Unknown).ToList<Waypoint>().ForEach(y => { y.MapSymbolString = aIconName; });  });

                    ogpx.IsDirty = true;
                }

            }  // end of loops

        }

        

        /// <summary>
        /// Applies to every selected waypoint with a null ForeUnknown, whichever collection it
        /// belongs to. Its GPX, and its segment when it has one, are marked dirty so the change is
        /// saved.
        /// </summary>
        public static void SetWpIconOnSelectedObjects(string aIconName)
        {

            // If the selectedtreeview item is a trkpt or rtept 
            GPXManager.Waypoints.Where(x => x.IsSelected == true && x.ForeUnknown == null).ToList<Waypoint>().ForEach(delegate (Waypoint trkpt)
            {
                trkpt.MapSymbolString = aIconName;
                // Assumes every selected point resolves to a GPX through GetGPX.
                trkpt.GetGPX().IsDirty = true;
                if(trkpt.trkseg != null)
                    trkpt.trkseg.IsDirty = true;
            });

        }

        /// <summary>
        /// When a single point kind is active, only the selected points are recoloured. Otherwise
        /// the recolour spreads through the selected GPX trees.
        /// </summary>
        public  static void SetWpStyleOnSelections(string aStyle)
        {
            // The non-short-circuit | operator evaluates all three flags. The result is the same
            // as with ||.
            if (GPXManager.IsWaypoint | GPXManager.IsRoutePoint | GPXManager.IsTrackPoint)
            { 
                // hmmpf .ToList messes it up but you need it  ( ha ha!)
                GPXManager.Waypoints.Where(x => x.IsSelected == true && x.ForeUnknown == null).ToList<Waypoint>().ForEach(y => { y.BandColor = MapColoursHelper.FromString(aStyle); });
            
            }
            else
            {
                // Recolours the collection children first, then any remaining selected points.
                SetWpStyleOnSelectedObjectsCollection(aStyle);     // for listview
                SetWpStyleOnSelectedObjects(aStyle);
           }

            GPXManager.GPXSelectionEventUpdate?.Invoke();
        }

        /// <summary>
        /// List view selection is held only at the GPX level, so each selected GPX is walked down
        /// to its children here.
        /// </summary>
        public static void SetWpStyleOnSelectedObjectsCollection(string aStyle)
        {
            // The ListView selected items only get set at the root level so it need to find the base object selected and then recurse all its children
            foreach (GPX gpx in GPXManager.GPXS.Where(x => x.IsSelected == true))
            {
                // this does all the foreach for each track , segment, trkpt stuff
                SetWpStyleOnSelectedObjectsCollection(aStyle, gpx.Id);
                
            }

        }


        /// <summary>
        /// Covers top-level selected waypoints, then the GPX's own track and route points, then
        /// selected routes and tracks, then any segment whose id matches the given item.
        /// </summary>
        private static void SetWpStyleOnSelectedObjectsCollection(string aStyle, ID lastSelectedTrvItem)
        {

            // First do the 'start' level waypoints
            GPXManager.Waypoints.Where(x => x.IsSelected == true && x.ForeUnknown == null).ToList<Waypoint>().ForEach(trkpt => { trkpt.BandColor = MapColoursHelper.FromString(aStyle); });



            // If selectedtrvview item is a gpx track or route etc That's easy fixed
            GPXManager.GPXS.Where(x=>x.IsSelected == true).ToList<GPX>().ForEach(x => x.TrackPoints.Where(trkpt => trkpt.ForeUnknown == null).ToList<Waypoint>().ForEach(trkpt => trkpt.BandColor = MapColoursHelper.FromString(aStyle)));
            // Every route point of each selected GPX with a null ForeUnknown is recoloured,
            // whether or not the point itself is selected.
            GPXManager.GPXS.Where(x => x.IsSelected == true).ToList<GPX>().ForEach(x => x.RoutePoints.Where(rtept => rtept.ForeUnknown == null).ToList<Waypoint>().ForEach(rtept => rtept.BandColor = MapColoursHelper.FromString(aStyle)));

            // If the selectedtreeview item is a trkseg or route  That's a little harder (foreach etc)
            foreach (GPX ogpx in GPXManager.GPXS.Where(x => x.IsSelected == true))
            {
                // Only routes flagged as selected are visited. Their points may already have been
                // coloured by the previous pass.
                foreach ( Route route in ogpx.Routes.Where(x=> x.IsSelected == true)) 
                {
                    route.RoutePoints.Where(x => x.ForeUnknown == null).ToList<Waypoint>().ForEach(routeRoutePoint => { routeRoutePoint.BandColor = MapColoursHelper.FromString(aStyle); });
                }

                foreach (Track track in ogpx.Tracks.Where(x => x.IsSelected == true))
                {
                    // Each segment inherits the track's selection flag before its points are
                    // recoloured. This step changes selection state, not just colour.
                    track.trkseg.ToList<trkseg>().ForEach( delegate (trkseg trkseg) { trkseg.IsSelected = track.IsSelected; trkseg.TrackPoints.Where(x => x.ForeUnknown == null).ToList<Waypoint>().ForEach(trackPoint => { trackPoint.BandColor = MapColoursHelper.FromString(aStyle); }); 
                                                                                     } 
                                                   ); 
                }

            }

            // updated this in order to change the linestyle for the collection items   All include selected trkseg items which we then test for and find its parents
            GPXManager.GPXS.Where(x => x.IsSelected == true).ToList<GPX>().ForEach(x => x.TrackPoints.Where(y => y.ForeUnknown == null && y.IsSelected == true).ToList<Waypoint>().ForEach(z => { z.BandColor = MapColoursHelper.FromString(aStyle); }));

            // Covers a segment selected on its own under a selected GPX: the track that owns it is
            // located by the segment id.
            foreach (GPX ogpx in GPXManager.GPXS.Where(x => x.IsSelected == true))
            {
                ogpx.Tracks.Where(x => x.trkseg.Any(y => y.Id == lastSelectedTrvItem)).ToList<Track>().ForEach(track => { track.trkseg.Where(y => y.Id == lastSelectedTrvItem).ToList<trkseg>().ForEach(trkSeg => { trkSeg.TrackPoints.Where(point => point.ForeUnknown == null).ToList<Waypoint>().ForEach(point => point.BandColor = MapColoursHelper.FromString(aStyle)); }); });

            }

        }


        /// <summary>
        /// Waypoints take the line style directly; track and route points fall back to the
        /// point-style path; anything else goes through the whole selected collection. Listeners
        /// receive the parsed style afterwards.
        /// </summary>
        public static void SetLineStyleOnSelectedObjects(string aStyle)
        {
            // At this time the linestyle only works on objects that have a trackpoint or routepoint which will be track, trackseg, route
            // Note Wpt never neeeds since always have a Waypoint parent (which doesnt have a lineStyle);
            if (GPXManager.IsWaypoint)
                SetLineStyleOnSelectedWaypoints(aStyle);
            else if (GPXManager.IsTrackPoint || GPXManager.IsRoutePoint)
                SetWpStyleOnSelections(aStyle);
            else
            { 
                SetLineStyleOnSelectedObjectsCollection(aStyle);     // for listview
            }

            // Raised whichever branch ran, using the style parsed from the same string.
            GPXManager.GPXSelectedItemUpdatedEventLineStyle?.Invoke(MapColoursHelper.FromString(aStyle));

        }

        /// <summary>
        /// Only the first selected GPX is used, even when several are selected. Every route and
        /// track point inside it is coloured whether or not it is selected.
        /// </summary>
        public static void SetLineStyleOnSelectedObjectsCollection(string aStyle)
        {
            // At this time the linestyle only works on objects that have a trackpoint or routepoint which will be track, trackseg, route
            // Note Wpt never neeeds since always have a Waypoint parent (which doesnt have a lineStyle);

            // Purpose of SetLineStyleOnSelectedObjectsCollection() is for the ListView items
            // Note we would onlt select a GPX Object so at this point we can set the lineStyle for all trkpt and routepoints of the selection.

            if (GPXManager.GPXS.Any(x => x.IsSelected))
            {
                // Cannot be null here because the Any check above passed.
                GPX selectedGpx = GPXManager.GPXS.FirstOrDefault(x => x.IsSelected);

                // Deal with waypoints 1st
                foreach (GPX ogpx in GPXManager.GPXS.Where(x => x.Id == selectedGpx.Id))
                {
                    // Matches waypoints whose own id equals the GPX id, not their ParentId.
                    foreach (Waypoint waypoint in  GPXManager.Waypoints.Where(x => x.Id == ogpx.Id))
                        
                        waypoint.BandColor = MapColoursHelper.FromString(aStyle);
                        
                    

                    foreach (Route route in ogpx.Routes)
                    {
                       foreach(Waypoint waypoint in route.RoutePoints)
                            waypoint.BandColor = MapColoursHelper.FromString(aStyle);
                            
                    }

                    foreach (Track track in ogpx.Tracks)
                    {
                        foreach (trkseg trkseg in track.trkseg)
                            foreach (Waypoint waypoint in trkseg.TrackPoints)
                                waypoint.BandColor = MapColoursHelper.FromString(aStyle);
                        
                    }

                }

            }

            GPXManager.GPXSelectionEventUpdate?.Invoke();

        }

        /// <summary>
        /// Colours every selected waypoint regardless of its ForeUnknown value.
        /// </summary>
        public static void SetLineStyleOnSelectedWaypoints(string aStyle)
        {
            // Deal with waypoints 1st
            foreach (Waypoint waypoint in GPXManager.Waypoints.Where(x => x.IsSelected == true))
                waypoint.BandColor = MapColoursHelper.FromString(aStyle);   }
       
       
        /// <summary>
        /// Clears the IsMelvatraSelected flag and recomputes the band colour for each waypoint. Any
        /// exception is swallowed, so a failure partway through leaves the remaining waypoints
        /// unchanged.
        /// </summary>
        public static void ResetMelvatraStyles()
        {
            try
            {

                GPXManager.Waypoints.Where(x => x.IsMelvatraSelected == true)
                    .ToList<Waypoint>()
                    .ForEach(waypoint =>
                           {
                               waypoint.IsMelvatraSelected = false;
                               waypoint.SetBandColor();
                           }
                        );
            }

            catch (Exception ex)
            {
            }


        }

        /// <summary>
        /// Runs in three passes: deselect the first selected GPX unless it is the one open in the
        /// database, force-select the GPX with aId, then deselect every other GPX along with its
        /// tracks, routes and matching points.
        /// </summary>
        public static void UnSelectEverythingNotInMyCollection(ID aId)
        {
            // 1) we need to find the gpx that we are not in find and unselect it 
            // 2) Find any gpx that the view is in that we wont ever want to unselect (that would be us in all this mess)
            //      NOTE: this still workes since the current GPX (with us in it0 has never been select !  Just a browser thing yikes
            // 3) Find everything in the gpxbase we were not in ,though we should not get here


            // Remember all this is driven by the Browser and the current 'selection' which drives most UI stuff 

            //  1 >>>> Find the selected GPX that we are not in so all the trkpts are no longer Selected
            GPX aGpx = GPXManager.GPXS.FirstOrDefault(x => x.IsSelected == true);   
            // Only the first selected GPX is examined in this pass.
            if(aGpx != null)
            { 
                TelreTra.Interfaces.IDatabaseService databaseService = DependencyService.Resolve<TelreTra.Interfaces.IDatabaseService>();
                if(databaseService != null)
                { 
                    // The open id is looked up from the GPX's original file name, so a GPX with no
                    // database entry never matches aId.
                    ID currentOpenId = databaseService.GetOpenIdFromPath(FileSystem.createNamefromXml(aGpx.OriginalFileName));  // getting the currently open gpx
                     if(aId != currentOpenId)  // if we found another gpx that wasn't us and the current gpx
                        aGpx.IsSelected = false;
                }

            }


            //  2 >>>> Find and keep the gpx 
            var results = from gpx in GPXManager.GPXS
                          where gpx.Id == aId
                          select gpx;

            // Ensures the GPX being kept stays selected even if the first pass cleared it.
            foreach (GPX result in results)
                result.IsSelected = true;


                // now set it so we dont show the trvTrackPoints
                if (GPXManager.GPXS.Any(x => x.IsSelected == true))
                {
                    var gpx = GPXManager.GPXS.Where(x => x.IsSelected == true).FirstOrDefault();
                    // The point list is shown only when the selected GPX has at least one track.
                    if (MainPage.GetCurrentRootView().OListView != null && gpx != null )
                    {
                        if(gpx.Tracks.Count > 0)
                            MainPage.GetCurrentRootView().OListView.IsVisible = true;
                        else
                            MainPage.GetCurrentRootView().OListView.IsVisible = false;

                   }
                }


            //  3 >>>> Find any other GPXS bases that we do not want unselected so unSelect them

            var unSelectGpxs = from gpx in GPXManager.GPXS
                          where gpx.Id != aId
                          select gpx;

            // Runs after the keep pass, so the GPX with aId is never deselected here.
            foreach (GPX result in unSelectGpxs)
            { 
                result.IsSelected = false;
                // Only track points whose ParentId equals aId are cleared in the other GPXs.
                var res = from pt in result.TrackPoints
                          where pt.ParentId == aId
                          select pt;

                if (res.Count() > 0)
                    foreach (Waypoint waypoint in res)
                        waypoint.IsSelected = false;

                // hadn't seem to be stopping the selection
                foreach(Track track in result.Tracks)
                    track.IsSelected = false;

                foreach (Route route in result.Routes)
                    route.IsSelected = false;

            }

        }

        /// <summary>
        /// Keeps selected only the items whose own id equals aId. Any other selected item at each
        /// level is cleared.
        /// </summary>
        private static void UnSelectWaypointsNotInMyCollection(GPX aGpx, ID aId)
        {
            // First we need the waypoints that are for waypoints not some trackeg or route etc
            if (aGpx.Waypoints != null)
                aGpx.Waypoints.Where(x => x.IsSelected == true).ToList<Waypoint>().ForEach(x => x.IsSelected = (x.Id == aId));

            //  then Find and keep the gpx 
            if (aGpx.Tracks != null)
            {
                aGpx.Tracks.Where(x => x.IsSelected == true).ToList<Track>().ForEach(z => z.IsSelected = (z.Id == aId));
                // Runs after the track pass, so only tracks still selected, meaning those with id
                // aId, have their segments filtered.
                aGpx.Tracks.Where(x => x.IsSelected == true).ToList<Track>().ForEach(z => z.trkseg.Where(trk => trk.IsSelected == true).ToList<trkseg>().ForEach(trk => trk.IsSelected = (trk.Id == aId)));
                // Privates wont let me access as above
                aGpx.Tracks.Where(x => x.IsSelected == true).ToList<Track>().ForEach(z => z.trkseg.Where(trk => trk.IsSelected == true).ToList<trkseg>().ForEach(trk => UnSelectWaypointsNotInMyCollection(trk.TrackPoints, aId)));
            }

            if (aGpx.Routes != null)
            {
                aGpx.Routes.Where(y => y.IsSelected == true).ToList<Route>().ForEach(z => z.IsSelected = (z.Id == aId));
                // Again limited to routes still selected after the previous line.
                aGpx.Routes.Where(y => y.IsSelected == true).ToList<Route>().ForEach(z => UnSelectWaypointsNotInMyCollection(z.RoutePoints, aId));
            }

        }

        /// <summary>
        /// Selects the GPX with aId, deselects only the first other selected GPX, hides the point
        /// list, then clears selection within that GPX on any item not parented by aId.
        /// </summary>
        public static void UnSelectEverythingNotInMyGPX(ID aId)
        {   
            // First unselect any gpx that the view is in that we wont ever want to unselect (that would be us in all this mess)
            // Note this still workes since the current GPX (with us in it0 has never been select !  Just a browser thing yikes
            var results = from gpx in GPXManager.GPXS
                          where gpx.Id == aId
                          select gpx;

            foreach (GPX result in results)
                result.IsSelected = true;

            // unSelect any other gpx that was selected (browser thing)
            // remember we have just selected 1 and then unselect the rest
           var otherSelectedGpx = GPXManager.GPXS.Where(x => x.IsSelected == true && x.Id != aId).FirstOrDefault();
           // Only one other selected GPX is cleared. A third selected GPX would stay selected.
           if (otherSelectedGpx != null)
               otherSelectedGpx.IsSelected = false;

           // now set it so we dont show the trvTrackPoints
           if(GPXManager.GPXS.Any(x => x.IsSelected == true ))
           {
                if (MainPage.GetCurrentRootView().OListView != null)
                    MainPage.GetCurrentRootView().OListView.IsVisible = false;
            }


           // Now unselect any seg/trkpt/wpt not in our GPX
           GPX ourGpx = GPXManager.GPXS.Where(x=>x.Id == aId).FirstOrDefault();
           if (ourGpx != null)
           { 
               ourGpx.TrackPoints.Where(x => x.IsSelected == true && x.ParentId != aId).ToList<Waypoint>().ForEach(z => z.IsSelected = false);
               ourGpx.RoutePoints.Where(x => x.IsSelected == true && x.ParentId != aId).ToList<Waypoint>().ForEach(z => z.IsSelected = false);

               foreach(Track track in ourGpx.Tracks.Where(x => x.IsSelected == true))
               { 
                   // Segments are deselected first, so the next line's filter on IsSelected
                   // matches nothing and clears no points.
                   track.trkseg.Where(y => y.IsSelected == true && y.Id != aId).ToList<trkseg>().ForEach(z => z.IsSelected = false);
                   track.trkseg.Where(y => y.IsSelected == true && y.Id != aId).ToList<trkseg>().ForEach(z => z.TrackPoints.Where(y => y.IsSelected && y.ParentId != aId).ToList<Waypoint>().ForEach(w => w.IsSelected = false));
               }

               foreach(Route route in ourGpx.Routes.Where(x => x.IsSelected == true))
               { 
                   route.RoutePoints.Where(y => y.IsSelected == true && y.ParentId != aId).ToList<Waypoint>().ForEach(w => w.IsSelected = false);
               }

            }
        }


        /// <summary>
        /// Nested loop: every selected waypoint is cleared once for each selected GPX. When no GPX
        /// is selected, UnSelectAllWaypoints below still clears them.
        /// </summary>
        public static void UnSelectAll()
        {
            foreach (GPX gpx in GPXManager.GPXS.Where(x => x.IsSelected == true))
                foreach (Waypoint waypoint in GPXManager.Waypoints.Where(x => x.IsSelected == true))
                    waypoint.IsSelected = false;

            // The Any check is redundant with the Where. The ToList snapshot is taken before the
            // flags change.
            if (GPXManager.GPXS.Any(x => x.IsSelected == true))
                GPXManager.GPXS.Where(x => x.IsSelected == true).ToList<GPX>().ForEach(gpx => gpx.IsSelected = false);
                

            UnSelectAllWaypoints();  
            
            // hide the trkpt list

            if (MainPage.GetCurrentRootView().OListView != null)
                MainPage.GetCurrentRootView().OListView.IsVisible = false;
        }

        public static void UnSelectAllWaypoints()
        {
           GPXManager.Waypoints.Where(x => x.IsSelected == true).ToList<Waypoint>().ForEach(waypoint => waypoint.IsSelected = false);
        }

        /// <summary>
        /// Clears the whole selection, then selects every waypoint whose ParentId is aId and shows
        /// the point list. The id is remembered so the selection can be replayed later.
        /// </summary>
        public static void SelectWaypointsForListView(ID aId)
        {
            // we need to get just the selected trkpts singularly selected (for pretty pics)
            // so this is the trvTrackPoint Selected Service
            UnSelectAll();   // since we are selecting a new list view object lets get the old one

            var wps = from wp in GPXManager.Waypoints
                      where wp.ParentId == aId
                      select wp;

            foreach (Waypoint wp in wps)
                wp.IsSelected = true;

            // Repeats the selection above. Setting the flag twice leaves it unchanged.
            foreach (Waypoint wp in GPXManager.Waypoints.Where(x => x.ParentId == aId))
                wp.IsSelected = true;

           if(MainPage.GetCurrentRootView().OListView != null)  
              MainPage.GetCurrentRootView().OListView.IsVisible = true;

            // Stored so that SelectByIdForGE and the parameterless overload can restore this
            // selection.
            _lastSelectedCollection = aId;


        }

        public static void SelectWaypointsForListView()
        {
            // Does nothing until a list view item has been selected once.
            if (_lastSelectedCollection != null)
                SelectWaypointsForListView(_lastSelectedCollection);
        }

        /// <summary>
        /// The route is soft-deleted: it stays in Routes with IsDeleted set, so the list view can
        /// grey it out. Its points are removed from the shared Waypoints collection.
        /// </summary>
        public static void RemoveRoute(ID aId)
        {
            GPX srcGpx = GPXS.Where(x => x.Routes.Any(y => y.Id == aId)).FirstOrDefault();

            // I suppose this should always be true !
            if (srcGpx != null)
            {
                // remove the waypoints
                IEnumerable<ID> wpsIds = from wp in GPXManager.Waypoints where wp.ParentId == aId select wp.Id;
                // The id sequence is deferred and reads from Waypoints while Clear acts on it.
                GPXManager.Waypoints.Clear(wpsIds);

                // Removing it from the root listview doesnt add it to the stack as only the IsDeleted of the object is viewed to
                // gray it out
                Route route = srcGpx.Routes.Where(x => x.Id == aId).FirstOrDefault();
                if (route != null)
                {
                    route.IsDeleted = true;
                    srcGpx.IsDirty = true;
                }

            }

        }

        /// <summary>
        /// destId may be a GPX id or a route id. In the second case the GPX that owns that route is
        /// used. aAbove is not used, and the route is always appended at the end.
        /// </summary>
        public  static void MoveRoute(ID srcId, ID destId, bool aAbove)
        {
            GPX aDestGpx = GPXManager.GPXS.Where(x => x.Id == destId).FirstOrDefault();
            if(aDestGpx is null)
            {
                aDestGpx = GPXManager.GPXS.Where(x => x.Routes.Any(y => y.Id == destId)).FirstOrDefault();
            }

            GPX aSrcGpx = GPXManager.GPXS.Where(x => x.Routes.Any(y =>  y.Id == srcId)).FirstOrDefault();

            // Throws if neither a GPX nor a route matches destId.
            int aDestRoutesCount = aDestGpx.Routes.Count;

            // Get the source Route & index
            Route aSrcRoute = aSrcGpx.Routes.Where(x => x.Id == srcId).FirstOrDefault();
            // The position is recorded before any id changes, because RemoveAt uses it after the
            // route has been retargeted.
            int index = aSrcGpx.Routes.IndexOf(aSrcRoute);

            // Set its parentID to the dest parents id
             aSrcRoute.ParentId = aDestGpx.Id;
             aSrcGpx.IsDirty = true;

            // The route and its points keep their ids, so the points stay the route's.

            // Now we have the 'definite' route bit back we can work on freeing up the source gpx and assigning to the
            // dest gpx (its as simple as removing it from the gpx)
            aSrcGpx.Routes.RemoveAt(index);
            
            // The route is added first, so that making the destination whole gives it its new GPX.
            aDestGpx.Routes.Add(aSrcRoute);
            aDestGpx.InitAfterAssignment();
        }

        /// <summary>
        /// Soft delete, the same as RemoveRoute: the track stays in Tracks with IsDeleted set, and
        /// its points leave Waypoints.
        /// </summary>
        public static void RemoveTrack(ID aId)
        {

            GPX srcGpx = GPXS.Where(x => x.Tracks.Any(y => y.Id == aId)).FirstOrDefault();

            // I suppose this should always be true !
            if (srcGpx != null)
            {
                // remove the waypoints, which are parented by the track's segments
                IEnumerable<ID> wpsIds = from waypoint in GPXManager.Waypoints where waypoint.ParentId == aId || waypoint.trkseg?.ParentId == aId select waypoint.Id;
                GPXManager.Waypoints.Clear(wpsIds);

                // Removing it from the root listview doesnt add it to the stack as only the IsDeleted of the object is viewed to
                // gray it out
                Track track = srcGpx.Tracks.FirstOrDefault(x => x.Id == aId);
                if (track != null)
                {
                    track.IsDeleted = true;
                    srcGpx.IsDirty = true;
                }

            }

        }

        /// <summary>
        /// Two paths. When srcId is a segment id, that segment moves into the destination track.
        /// When srcId is a track id, the whole source GPX is retagged with destId and merged with
        /// the destination GPX.
        /// </summary>
        public static void MoveTrack(ID srcId, ID destId, bool aAbove)
        {
            // Note that for Tracks its possibel to move a trackseg to a totally differnt gpx/track/trackseg
            // (though not useful for output etc) which should be allowable
            GPX aDestGpx = GPXS.Where(x => x.Id == destId).FirstOrDefault();
            if(aDestGpx != null)  // we also need to set the destId to the gpx's Id 
            { 
                // When destId names a GPX, it is replaced by the segment id of a track point
                // parented by that GPX. Because the loop has no break, the last match wins.
                var results = from p in aDestGpx.TrackPoints where p.ParentId == destId
                              select p;


                foreach (Waypoint wp in results)
                    destId = wp.trkseg.Id;

                // We should now  have the the dest Id
            }

            GPX aSrcGpx = GPXS.Where(x => x.Tracks.Any(y =>  y.Id == srcId)).FirstOrDefault();
            if(aSrcGpx is null)
            {
                aSrcGpx = GPXS.Where(x => x.Tracks.Any(y => y.trkseg.Any(z => z.Id == srcId))).FirstOrDefault();
                // This path assumes a segment with srcId exists. Otherwise aSrcGpx is null and the
                // next lines throw.
                Track aTrack = aSrcGpx.Tracks.Where(x => x.trkseg.Any(y => y.Id == srcId)).FirstOrDefault();
                trkseg aSrcTrkseg = aTrack.trkseg.Where(y => y.Id == srcId).FirstOrDefault();

                // Set its parentID to the dest parents id
                aSrcTrkseg.ParentId = destId;
                aSrcGpx.IsDirty = true;

                // Dont think we need this ! But Id would stay the same as the src ^^
                aSrcTrkseg.Id = destId;

                // loop thru all the waypoints of the trackseg and change their IDs
                foreach (var wp in aSrcTrkseg.TrackPoints)
                { 
                   wp.Id = destId;
                   wp.ParentId = destId;
                }

                // Now we have the 'definite' trackseg back we can work on freeing up the src track and assigning to the
                // dest track (its as simple as removing it from the track trksegs)
                int index = aTrack.trkseg.IndexOf(aSrcTrkseg);
                aTrack.trkseg.RemoveAt(index);


                // Requires a track in the destination GPX whose id equals the resolved destId.
                Track aNewDestTrack = aDestGpx.Tracks.Where(x => x.Id == destId).FirstOrDefault();
                aNewDestTrack.trkseg.Add(aSrcTrkseg);

                // Now lets lookat the src track and see if it hs an emptyish trkseg object left
                // A track left with no segments is soft-deleted rather than removed.
                if(aTrack.trkseg.Count == 0)
                   aTrack.IsDeleted = true;
                   

            }
            else
            {
                // Set its parentID to the dest parents id
                aSrcGpx.Id = destId;
                aSrcGpx.IsDirty = true;

                // Dont think we need this ! But Id would stay the same as the src ^^
                aSrcGpx.Id = destId;

                // loop thru all the waypoints of the route and change their IDs
                foreach (var track in aSrcGpx.Tracks)
                {
                   track.Id = destId;

                   foreach (var trkseg in track.trkseg)
                   { 
                     foreach (Waypoint wp in trkseg.TrackPoints)
                     { 
                        wp.Id = destId;
                        wp.ParentId = wp.Id;
                     }
                     trkseg.Id = destId;
                   }
                }


                int index = GPXManager.GPXS.IndexOf(aSrcGpx);
                // The source GPX is removed before merging. On the not-above path it is re-added
                // at the end of GPXS.
                GPXManager.GPXS.RemoveAt(index);

                if (aAbove)
                {
                    // Lastly the Source GPX needs to be thrown into the dest gpxs and reinited ^^
                    aDestGpx.Tracks.AddRange(aSrcGpx.Tracks);
                    aDestGpx.Tracks = new DirtyCollection<Track>(aDestGpx.Tracks.OrderByDescending(x => x.Id.Id)); // sort
                    aDestGpx.InitAfterAssignment();
                }
                else
                {
                    // Trees dont support the Oaddrange so json the 2 trackseg lists together then rebuild
                    aSrcGpx.Tracks.AddRange(aDestGpx.Tracks);
                    aSrcGpx.Tracks = new DirtyCollection<Track>(aSrcGpx.Tracks.OrderByDescending(x => x.Id.Id)); // sort
                    GPXManager.GPXS.Add(aSrcGpx.InitAfterAssignment());
                }

            }

        }

        /// <summary>
        /// Soft-deletes a segment by setting IsDeleted, and marks both the track and the GPX dirty
        /// so the change is saved.
        /// </summary>
        public static void RemoveTrackSeg(ID aId)
        {


            GPX srcGpx = GPXS.Where(x => x.Tracks.Any(y => y.trkseg.Any(z => z.Id == aId))).FirstOrDefault();

            if (srcGpx != null)
            {
                // remove the waypoints
                IEnumerable<ID> wpsIds = from waypoint in GPXManager.Waypoints where waypoint.ParentId == aId select waypoint.Id;
                GPXManager.Waypoints.Clear(wpsIds);

                // Removing it from the root listview doesnt add it to the stack as only the IsDeleted of the object is viewed to
                // gray it out
                var track = srcGpx.Tracks.Where(x => x.trkseg.Any(y => y.Id == aId)).FirstOrDefault();
                if (track != null)
                {
                    var trackseg = track.trkseg.Where(y => y.Id == aId).FirstOrDefault();
                    if (trackseg != null)
                        trackseg.IsDeleted = true;

                    track.IsDirty = true;
                    srcGpx.IsDirty = true;
                } 


            }

        }

        /// <summary>
        /// Resolves destId in the same way as MoveTrack, but stops at the first matching point. The
        /// source is treated as a whole GPX when srcId names a track, and as a single segment
        /// otherwise.
        /// </summary>
        public static void MoveTrackSeg(ID srcId, ID destId, bool aAbove)
        {
            // Note that for Tracks its possibel to move a trackseg to a totally differnt gpx/track/trackseg
            // (though not useful for output etc) which should be allowable
            GPX aDestIdGpx = GPXS.Where(x => x.Id == destId).FirstOrDefault();
            

            if (aDestIdGpx != null)  // we also need to set the destId to the gpx's Id 
            { 
                var results = from p in aDestIdGpx.TrackPoints where p.ParentId == destId
                              select p;

                if (results.Any())
                    foreach (Waypoint wp in results)
                    {  
                     destId = wp.trkseg.Id;
                     break;
                    }
                // We should now  have the the dest Id
            }


            GPX aSrcTrackGpx = GPXS.Where(x => x.Tracks.Any(y => y.Id == srcId)).FirstOrDefault();
            GPX aSrcSegGpx = GPXS.Where(x => x.Tracks.Any(y => y.trkseg.Any(z => z.Id == srcId))).FirstOrDefault();
 

            GPX aSrcGpx;
            GPX aDestGpx;
            if (aSrcTrackGpx != null)
            { 
                aSrcGpx = aSrcTrackGpx;
                aDestGpx = aDestIdGpx;
            }
            else
            {
                aSrcGpx = aSrcSegGpx;
                aDestGpx = aDestIdGpx;

            }

            // Reached when srcId names a segment rather than a track.
            if (aSrcTrackGpx is null)
            {
                aSrcGpx = GPXS.Where(x => x.Tracks.Any(y => y.trkseg.Any(z => z.Id == srcId))).FirstOrDefault();
                Track aSrcTrack = aSrcGpx.Tracks.Where(x => x.trkseg.Any(y => y.Id == srcId)).FirstOrDefault();
                trkseg aSrcTrkseg = aSrcTrack.trkseg.Where(y => y.Id == srcId).FirstOrDefault();

                // Set its parentID to the dest parents id
                aSrcTrkseg.ParentId = destId;
                aSrcGpx.IsDirty = true;


                aSrcTrkseg.Id = destId;





                // loop thru all the waypoints of the trackseg and change their IDs
                foreach (var wp in aSrcTrkseg.TrackPoints)
                {
                    wp.Id = destId;
                    wp.ParentId = destId;
                }

                // So we need all the waypoints with the parentId to be the dest id
                aDestGpx = GPXS.Where(x => x.Tracks.Any(y => y.trkseg.Any(z => z.Id == destId))).FirstOrDefault();


                // Now we have the 'definite' trackseg back we can work on freeing up the src track and assigning to the
                 // dest track (its as simple as removing it from the track trksegs)
                 int index = aSrcTrack.trkseg.IndexOf(aSrcTrkseg);

                 Track aNewDestTrack = aDestGpx.Tracks.Where(x => x.Id == destId).FirstOrDefault();

                // aAbove appends the segment at the end; otherwise it is placed first.
                if (aAbove)
                    aNewDestTrack.trkseg.Add(aSrcTrkseg);
                else
                   aNewDestTrack.trkseg.Insert(0, aSrcTrkseg);
                 

                 // Now lets lookat the src trackseg and see if it hs an emptyish trkseg object left
                 // (put first in its own track, the segment's old place is one further on)
                 aSrcTrack.trkseg.RemoveAt(aSrcTrack == aNewDestTrack && !aAbove ? index + 1 : index);

                 if (aSrcTrack.trkseg.Count == 0)
                        aSrcTrack.IsDeleted = true;


            }
            else
            {
                // Set its parentID to the dest parents id
                aSrcGpx.Id = destId;
                aSrcGpx.IsDirty = true;

                // Dont think we need this ! But Id would stay the same as the src ^^
                aSrcGpx.Id = destId;

                // loop thru all the waypoints of the route and change their IDs
                foreach (var track in aSrcGpx.Tracks)
                {
                    track.Id = destId;

                    foreach (var trkseg in track.trkseg)
                    {
                        foreach (Waypoint wp in trkseg.TrackPoints)
                        {
                            wp.Id = destId;
                            wp.ParentId = wp.Id;
                        }
                        trkseg.Id = destId;
                    }
                }

                int index = GPXManager.GPXS.IndexOf(aSrcGpx);
                // Removes the source GPX before merging, as in MoveTrack.
                GPXManager.GPXS.RemoveAt(index);

                if (aAbove)
                {
                    // Lastly the Source GPX needs to be thrown into the dest gpxs and reinited ^^
                    aDestGpx.Tracks.AddRange(aSrcGpx.Tracks);
                    aDestGpx.Tracks = new DirtyCollection<Track>(aDestGpx.Tracks.OrderByDescending(x => x.Id.Id)); // sort
                    aDestGpx.InitAfterAssignment();
                }
                else
                {
                    // Trees dont support the Oaddrange so json the 2 trackseg lists together then rebuild
                    aSrcGpx.Tracks.AddRange(aDestGpx.Tracks);
                    aSrcGpx.Tracks = new DirtyCollection<Track>(aSrcGpx.Tracks.OrderByDescending(x => x.Id.Id)); // sort
                    GPXManager.GPXS.Add(aSrcGpx.InitAfterAssignment());
                }
            }

        }

        /// <summary>
        /// Saves every loaded GPX on a background task without awaiting it. The caller returns
        /// before any file has been written.
        /// </summary>
        public static void SaveAsToFile()
        {
            
            Task.Run(() =>
            {
            // Reads GPXS.Count on each pass, so changes made to the collection during saving alter
            // how many files are saved.
            for (int i = 0; i < GPXManager.GPXS.Count; ++i)
                GPXManager.GPXS[i].SaveFile(false);

            return Task.FromResult<object>(null);

             });
        }

        public static void CloseDb(string aId)
        {
             // The static close runs before the resolved service marks the UI as closed.
             DatabaseService.CloseDatabase(aId);
             TelreTra.Interfaces.IDatabaseService databaseService = DependencyService.Resolve<TelreTra.Interfaces.IDatabaseService>();
             databaseService.SetClosedUITrue(aId);
        }

        

        /// <summary>
        /// Evicts the first unselected GPX together with every waypoint parented by it. Nothing is
        /// removed when all GPXs are selected.
        /// </summary>
        private static void RemoveOneInstance()
        { 
            lock (GPXDictionaryLock)
            {
                if (GPXManager.GPXS.Count > 0)
                {
                    GPX oGPX = GPXManager.GPXS.Where(x => x.IsSelected == false).FirstOrDefault();
                    if (oGPX != null)
                    {
                        // Iterates backwards so RemoveAt does not shift entries that have not yet
                        // been checked.
                        for (int i = GPXManager.Waypoints.Count - 1; i >= 0; --i)
                            if (GPXManager.Waypoints[i].ParentId == oGPX.Id)
                                GPXManager.Waypoints.RemoveAt(i);

                        GPXManager.GPXS.Remove(oGPX);
                    }
                }

            }
       

        }

        /// <summary>
        /// Resets headers, footers and speed, then invokes the refresh delegates without awaiting
        /// them. _gpsConnectionService must have been assigned before this is called.
        /// </summary>
        public static void ClearAllStats()
        {
           MainPage.TextSubHeaderVersion?.SetText("''");
           MainPage.HeaderCntStats?.Clear();
           MainPage.FooterInfoItems?.Clear();
           MainPage.FooterInfo?.SetText("Header");
           _gpsConnectionService.SetConnected();
            
           GpsFunctions.CurrentSpeed = 0; 
           GPXManager.RefreshGEGrid?.Invoke();
           GPXManager.RefreshGEInfo?.Invoke();
            RefreshGEColumns?.Invoke();

        }


        /// <summary>
        /// Reverses and saves the first selected GPX's track. After that, points in the selected
        /// segment that have fore and aft coordinates get those swapped.
        /// </summary>
        public static void Reverse()
        {
            GPX gpxToReverse = GPXManager.GPXS.Where(x => x.IsSelected == true).FirstOrDefault();
            if (gpxToReverse != null)
            {
                gpxToReverse.Track.Reverse();
                gpxToReverse.Track.SwapLatLons();
                gpxToReverse.InitAfterAssignment();
                gpxToReverse.IsDirty = true;
                gpxToReverse.FileSave();
                // Each level of the chain is null-checked, but the first lookup is assumed to
                // succeed, since gpxToReverse was selected earlier.
                if(GPXS.FirstOrDefault(x=>x.IsSelected).Tracks.FirstOrDefault(x => x.IsSelected)?.trkseg.FirstOrDefault(x => x.IsSelected)?.TrackPoints.Any() == true)
                { 
                   var trackPoints = GPXS.FirstOrDefault(x => x.IsSelected).Tracks.FirstOrDefault(x => x.IsSelected).trkseg.FirstOrDefault(x => x.IsSelected).TrackPoints ;
                   foreach(Waypoint trackPoint in trackPoints)
                   {   
                        // Only forelat and aftlon are checked before the four values are passed to
                        // Swap.
                        if(trackPoint.forelat != null && trackPoint.aftlon != null)
                           trackPoint.Swap(trackPoint.forelat, trackPoint.forelon, trackPoint.aftLat, trackPoint.aftlon);
                   }
                }
                
            }



        }

    }
}
