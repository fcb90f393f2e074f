using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using OMN3.Models;
using Xamarin.Essentials;
using Settings = OMN3.Const.Settings;

namespace ALVATIA.Map
{
    /// <summary>
    /// What the GPX manager and editor pages ask of the loaded GPX documents: the selected one,
    /// opening and saving files, and the state of the editor's grid.
    /// </summary>
    public static partial class GPXManager
    {
        /// <summary>
        /// A GPX file starts loading, and has loaded.
        /// </summary>
        public static event GPXSelectionUpdate GPXLoadStartEvent;
        public static event GPXSelectionUpdate GPXLoadedEvent;

        /// <summary>
        /// A route is being plotted; route editing raises it.
        /// </summary>
        public static event GPXSelectionUpdate RoutePlottingEvent;

        public static void RaiseRoutePlotting() => RoutePlottingEvent?.Invoke();

        /// <summary>
        /// The first selected GPX; setting it selects only that one.
        /// </summary>
        public static GPX SelectedGpx
        {
            get => GPXS.FirstOrDefault(x => x.IsSelected);
            set
            {
                UnSelectAll();
                if (value != null)
                    value.IsSelected = true;
                GPXSelectionEventUpdate?.Invoke();
            }
        }

        public static IEnumerable<Waypoint> SelectedWaypoints => Waypoints.Where(x => x.IsSelected).ToList();

        /// <summary>
        /// The waypoints (not route or track points) of every loaded GPX.
        /// </summary>
        public static IEnumerable<Waypoint> AllMarkers => GPXS.SelectMany(x => x.Waypoints ?? new TelreTra.Utils.DirtyCollection<Waypoint>()).ToList();

        public static List<Waypoint> AllWayPoints => AllMarkers.ToList();

        public static List<ID> GetListOfAllWaypointIDs() => AllWayPoints.Select(x => x.Id).ToList();

        public static bool IsDirty() => GPXS.Any(x => x.IsDirty);

        /// <summary>
        /// Loads the GPX file, unless it is loaded already, and returns it.
        /// </summary>
        public static GPX OpenFile(string aFileName)
        {
            GPXLoadStartEvent?.Invoke();
            var gpx = GPXS.FirstOrDefault(x => x.FileName == aFileName);
            if (gpx == null)
            {
                gpx = GPX.LoadFile(aFileName);
                GPXS.Add(gpx);
            }
            GPXLoadedEvent?.Invoke();
            return gpx;
        }

        /// <summary>
        /// Writes the GPX into the folder under its own name and returns the new file's path.
        /// </summary>
        public static string SaveAsFile(GPX aGpx, string aFolder)
        {
            var fileName = Path.Combine(aFolder, Path.GetFileName(aGpx.FileName ?? aGpx.name + ".gpx"));
            var oldFileName = aGpx.FileName;
            aGpx.FileName = fileName;
            aGpx.FileSave();
            aGpx.FileName = oldFileName;
            return fileName;
        }

        /// <summary>
        /// Writes the points from the first index on as name, latitude, longitude, elevation rows to
        /// "waypoints.ext" in the folder.
        /// </summary>
        public static void CopyToCsv(this IEnumerable<Waypoint> aPoints, string aFolder, int aFirst, string aExtension)
        {
            var lines = new List<string> { "name,lat,lon,ele" };
            lines.AddRange(aPoints.Skip(aFirst).Select(x => string.Join(",", $"\"{x.name?.Replace("\"", "\"\"")}\"",
                x.lat.ToString(CultureInfo.InvariantCulture), x.lon.ToString(CultureInfo.InvariantCulture), x.ele.ToString(CultureInfo.InvariantCulture))));
            File.WriteAllLines(Path.Combine(aFolder, "waypoints." + aExtension), lines);
        }

        /// <summary>
        /// The row of the editor's grid that is selected, and its point.
        /// </summary>
        public static int selectedIndex = -1;
        public static Waypoint SelectedBreadCrumb;

        /// <summary>
        /// True while the map is moved to the grid's selected point.
        /// </summary>
        public static bool moveToPosition;

        public static Action<MaptzEventType> MaptzEvent;

        /// <summary>
        /// The editor grid's options: show the selected row on the map, and the column groups shown.
        /// </summary>
        public static bool ChkShowRecordsOnMap { get; set; } = Preferences.Get(Settings.GEShowRecordsOnMap, true);
        public static bool ChkIndex { get; set; } = Preferences.Get(Settings.GEIndex, true);
        public static bool ChkTimeGPS { get; set; } = Preferences.Get(Settings.GETimeGPS, true);
        public static bool ChkReferenceGPS { get; set; } = Preferences.Get(Settings.GEReferenceGPS, true);
        public static bool ChkRelativePosition { get; set; } = Preferences.Get(Settings.GERelativePosition, true);
        public static bool ChkAbsolutePosition { get; set; } = Preferences.Get(Settings.GEAbsolutePosition, true);
        public static bool ChkEditingActive { get; set; } = Preferences.Get(Settings.GEEditingActive, false);

        public static void SaveGridPreferences()
        {
            Preferences.Set(Settings.GEShowRecordsOnMap, ChkShowRecordsOnMap);
            Preferences.Set(Settings.GEIndex, ChkIndex);
            Preferences.Set(Settings.GETimeGPS, ChkTimeGPS);
            Preferences.Set(Settings.GEReferenceGPS, ChkReferenceGPS);
            Preferences.Set(Settings.GERelativePosition, ChkRelativePosition);
            Preferences.Set(Settings.GEAbsolutePosition, ChkAbsolutePosition);
            Preferences.Set(Settings.GEEditingActive, ChkEditingActive);
        }
    }

    /// <summary>
    /// What the editor asks of the map.
    /// </summary>
    public enum MaptzEventType
    {
        MoveToPosRequired
    }

    public partial class GPX : Node
    {
        /// <summary>
        /// Set while the GPX is edited on its own, apart from the selection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsIndependent { get; set; }

        public void ClearDirty()
        {
            IsDirty = false;
        }
    }
}
