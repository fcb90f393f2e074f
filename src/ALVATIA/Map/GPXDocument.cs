/*
 * Loads, fixes up, saves and summarises a GPX document that XmlSerializer maps to and from the GPX
 * class. LoadFile deserialises a file and calls InitAfterAssignment. That gives every waypoint,
 * route, track and segment a non-null collection, an id and parent links, then registers the
 * points GPXManager does not yet hold. SaveFile drops items marked deleted, serialises into an
 * XmlDocument so extension elements can be removed, and replaces the file through a temporary
 * copy. Committing a recording works out each track's last segment statistics and then saves, and
 * CalculateStats combines every track and route not marked deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using ALVATIA.Grids.GPs;
using ALVATIA.Models;
using TelreTra;
using TelreTra.Utils;

namespace ALVATIA.Map
{
    /// <summary>
    /// The GPX as a document: its file, the ids and parents of its items, its points, its style
    /// names and its live track recording.
    /// </summary>
    public partial class GPX
    {
        private readonly List<string> _wpStyles = new List<string>();
        private readonly List<string> _qWpStyles = new List<string>();
        private readonly List<string> _lineStyles = new List<string>();
        private readonly List<string> _qLineStyles = new List<string>();

        private DateTime StartTime;
        private GPGrid_WGS84 startingTrackPt;
        private int tempReferenceCount;
        private long trackRecordNumber;
        private long trackFirstInRecord;
        private long trackLastInRecord;
        /// <summary>
        /// Set to the time of every commit, just before the file is written.
        /// </summary>
        private DateTime lastCommit;

        /// <summary>
        /// One serializer for the GPX type, shared by LoadFile and SaveFile, since building an
        /// XmlSerializer is costly.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(GPX));

        /// <summary>
        /// The file the GPX was read from.
        /// </summary>
        [XmlIgnore]
        public string OriginalFileName { get; set; }

        /// <summary>
        /// Every point of every track, in order.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<Waypoint> TrackPoints =>
            (Tracks ?? new DirtyCollection<Track>()).SelectMany(x => x.trkseg ?? new DirtyCollection<trkseg>())
                .SelectMany(x => x.TrackPoints ?? new DirtyCollection<Waypoint>());

        /// <summary>
        /// Every point of every route, in order.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<Waypoint> RoutePoints =>
            (Routes ?? new DirtyCollection<Route>()).SelectMany(x => x.RoutePoints ?? new DirtyCollection<Waypoint>());

        /// <summary>
        /// The track worked on: the selected one, else the first.
        /// </summary>
        [XmlIgnore]
        public Track Track => Tracks?.FirstOrDefault(x => x.IsSelected) ?? Tracks?.FirstOrDefault();

        /// <summary>
        /// Reads a GPX file.
        /// </summary>
        public static GPX LoadFile(string aFileName)
        {
            GPX gpx;
            using (var stream = File.OpenRead(aFileName))
                gpx = (GPX)Serializer.Deserialize(stream);
            gpx.FileName = aFileName;
            gpx.OriginalFileName = aFileName;
            // The display name is the file name without folder or extension, so ridge.gpx becomes
            // ridge.
            gpx.name = Path.GetFileNameWithoutExtension(aFileName);
            gpx.InitAfterAssignment();
            // Cleared after InitAfterAssignment, so a freshly loaded document starts as unchanged
            // whatever the setup touched.
            gpx.IsDirty = false;
            return gpx;
        }

        /// <summary>
        /// Makes the GPX whole after it was read or its items were moved: every item gets an id,
        /// its parent and its parent's id; the points become known to GPXManager.
        /// </summary>
        public GPX InitAfterAssignment()
        {
            // An existing id is kept here and in InitItem and InitPoint, so calling this again
            // leaves every id as it was.
            Id = Id ?? new ID(GPXManagerUniqueID.NextId);
            if (Waypoints == null)
                Waypoints = new DirtyCollection<Waypoint>();
            if (Routes == null)
                Routes = new DirtyCollection<Route>();
            if (Tracks == null)
                Tracks = new DirtyCollection<Track>();
            // Rebuilt on every call as a single Waypoints node whose parent is this GPX.
            WaypointsNode = new DirtyCollection<Waypoints> { new Waypoints(Id) { Parent = this, ParentId = Id } };

            // Each waypoint's parent is the collection holding it, and its parent id is the GPX's.
            foreach (var waypoint in Waypoints)
                InitPoint(waypoint, Waypoints, Id);
            foreach (var route in Routes)
            {
                InitItem(route, this);
                if (route.RoutePoints == null)
                    route.RoutePoints = new DirtyCollection<Waypoint>();
                foreach (var point in route.RoutePoints)
                    InitPoint(point, route.RoutePoints, route.Id);
            }
            foreach (var track in Tracks)
            {
                InitItem(track, this);
                if (track.trkseg == null)
                    track.trkseg = new DirtyCollection<trkseg>();
                foreach (var segment in track.trkseg)
                {
                    InitItem(segment, track);
                    if (segment.TrackPoints == null)
                        segment.TrackPoints = new DirtyCollection<Waypoint>();
                    foreach (var point in segment.TrackPoints)
                    {
                        InitPoint(point, segment.TrackPoints, segment.Id);
                        // Track points also get a direct link to their segment, which route and
                        // loose waypoints lack.
                        point.trkseg = segment;
                    }
                }
            }

            // Points already in GPXManager.Waypoints are skipped by the set's equality, so calling
            // again adds nothing already held; ToList fixes the list before GPXManager's
            // collection grows.
            var known = new HashSet<Waypoint>(GPXManager.Waypoints);
            foreach (var point in Waypoints.Concat(RoutePoints).Concat(TrackPoints).Where(x => !known.Contains(x)).ToList())
                GPXManager.Waypoints.Add(point);
            // A GPX built in code rather than loaded gets its current FileName as the original.
            OriginalFileName = OriginalFileName ?? FileName;
            return this;
        }

        /// <summary>
        /// Links a route, track or segment to its parent and to this GPX's id.
        /// </summary>
        private void InitItem(OMN2Core.GPX.TreeViewItemBase aItem, OMN2Core.GPX.TreeViewItemBase aParent)
        {
            aItem.Id = aItem.Id ?? new ID(GPXManagerUniqueID.NextId);
            aItem.ParentId = aParent.Id;
            aItem.Parent = aParent;
            aItem.GPX_ID = Id;
        }

        /// <summary>
        /// Parent is the collection that holds the point, while ParentId is the id of the item that
        /// owns that collection.
        /// </summary>
        private static void InitPoint(Waypoint aPoint, DirtyCollection<Waypoint> aParent, ID aParentId)
        {
            aPoint.Id = aPoint.Id ?? new ID(GPXManagerUniqueID.NextId);
            aPoint.ParentId = aParentId;
            aPoint.Parent = aParent;
        }

        /// <summary>
        /// Writes the GPX to its file, without the app's extensions when aStripExtensions is set.
        /// The routes, tracks and segments deleted since the last save leave the GPX.
        /// </summary>
        public void SaveFile(bool aStripExtensions)
        {
            // With no file name nothing is written and IsDirty stays as it was.
            if (string.IsNullOrEmpty(FileName))
                return;
            // The deleted items are gathered into a list first, so the collection is not changed
            // while it is enumerated.
            foreach (var route in Routes?.Where(x => x.IsDeleted).ToList() ?? new List<Route>())
                Routes.Remove(route);
            foreach (var track in Tracks?.Where(x => x.IsDeleted).ToList() ?? new List<Track>())
                Tracks.Remove(track);
            foreach (var track in Tracks ?? new DirtyCollection<Track>())
                foreach (var segment in track.trkseg?.Where(x => x.IsDeleted).ToList() ?? new List<trkseg>())
                    track.trkseg.Remove(segment);
            // Defaults are filled only where the document has none.
            version = version ?? "1.1";
            creator = creator ?? "OMN3";

            // Serialising into an XmlDocument first lets extension elements be removed before
            // anything reaches disk.
            var document = new XmlDocument();
            using (var writer = document.CreateNavigator().AppendChild())
                Serializer.Serialize(writer, this);
            // Every element named extensions at any depth goes. The matches are copied to a list
            // first because GetElementsByTagName returns a live list that shrinks as nodes are
            // removed.
            if (aStripExtensions)
                foreach (var element in document.GetElementsByTagName("extensions").OfType<XmlElement>().ToList())
                    element.ParentNode.RemoveChild(element);

            // The new content goes to a .saving file and then replaces FileName, so a failure
            // while writing leaves the old file as it was.
            string temporary = FileName + ".saving";
            document.Save(temporary);
            File.Move(temporary, FileName, true);
            // Reached only after the move succeeds; an exception leaves the document dirty.
            IsDirty = false;
        }

        public void FileSave()
        {
            // Whether extensions are stripped is GPXManager's GPXOMN1StripExtensions setting.
            SaveFile(GPXManager.GPXOMN1StripExtensions);
        }

        private WpStyle String2WpStyle(string aStyleName)
        {
            return Shared.WpStyleLibrary.GetWpStyle(aStyleName);
        }

        private LineStyle String2LineStyle(string aStyleName)
        {
            return MapColoursHelper.FromString(aStyleName);
        }

        /// <summary>
        /// Keeps the recording so far: the statistics of each track's last segment, and the file.
        /// </summary>
        private void CommitLastTrackSegs()
        {
            // Only the last segment of each track is recalculated; tracks with no segments are
            // skipped.
            foreach (var segment in Tracks.Select(x => x.trkseg?.LastOrDefault()).Where(x => x != null))
                segment.CalculateStats();
            CommitToDb();
        }

        private void CommitToDb()
        {
            lastCommit = DateTime.Now;
            FileSave();
        }

        public static XmlElement MakeXml(string aName, string aXml)
        {
            // The element is in the om prefix with the extensions namespace. aXml is parsed as
            // inner XML, so it must be a well-formed fragment or an XmlException is thrown.
            var element = new XmlDocument().CreateElement("om", aName, extensions.Namespace);
            element.InnerXml = aXml;
            return element;
        }

        public static XmlElement[] addToXmlArray(XmlElement[] aElements, XmlElement[] aMore)
        {
            // A null array counts as empty, and the result is always a new array: null with [a]
            // gives [a].
            return (aElements ?? new XmlElement[0]).Concat(aMore ?? new XmlElement[0]).ToArray();
        }

        public override async Task CalculateStats()
        {
            var parts = new List<OMN2Core.GPX.GPX11.Statistics>();
            // Tracks are done before routes, each awaited in turn, and items marked deleted are
            // left out of the totals handed to SetStatsFromParts.
            foreach (var track in Tracks?.Where(x => !x.IsDeleted) ?? Enumerable.Empty<Track>())
            {
                await track.CalculateStats();
                parts.Add(track);
            }
            foreach (var route in Routes?.Where(x => !x.IsDeleted) ?? Enumerable.Empty<Route>())
            {
                await route.CalculateStats();
                parts.Add(route);
            }
            SetStatsFromParts(parts);
        }
    }
}
