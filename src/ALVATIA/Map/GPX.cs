using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ALVATIA.Location;
using ALVATIA.Models;
using ALVATIA.Util;
using OMN2Core.GPX;
using TelreTra.OGrids;
using TelreTra.Utils;
using TreeViewItemBase = OMN2Core.GPX.TreeViewItemBase;

namespace ALVATIA.Map
{
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.topografix.com/GPX/1/1")]
    [System.Xml.Serialization.XmlRootAttribute("gpx", Namespace= "http://www.topografix.com/GPX/1/1", IsNullable=false)]
    public partial class GPX : TreeViewItemBase
    {
        private int? _adjustHours;
        private string _fileName;
        private bool _isDirty;
        private string _name;
        private bool _showOnMap;
        private string creatorField;
        private extensions extensionsField;
        private LineStyle lineStyle;
        private metadata metadataField;
        private DirtyCollection<Track> trkField;
        private string versionField;
        private WpStyle wpStyle;
        private DirtyCollection<Waypoint> wptField;

        [System.Xml.Serialization.XmlNamespaceDeclarationsAttribute()]
        public System.Xml.Serialization.XmlSerializerNamespaces xmlns;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Cloud { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string xsiSchemaLocation;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DirtyCollection<Waypoints> WaypointsNode { get; set; }

        private DirtyCollection<Route> rteField { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string DatabaseID { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string DatabaseVersion { get; set; }

        public override TreeNodeType NodeType => TreeNodeType.Gpx;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Folder { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int AdjustHours { get => _adjustHours ?? TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override string name
        {
            get { return _name; }
            set
            {
                _name = value;
                IsDirty = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string FileName { set { _fileName = value; } get { return _fileName; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsDirty { set { _isDirty = value; if (value) LastAccessedTime = DateTime.Now; }
            get { return _isDirty; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowOnMap { set { _showOnMap = value; } get { return _showOnMap; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override DirtyCollection<TreeViewItemBase> Children
        {
            set
            {
            }
            get => new DirtyCollection<TreeViewItemBase>
            {
                WaypointsNode,
                rteField,
                trkField
            };
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime LastAccessedTime { get; set; }

        public metadata metadata
        {
            get { return metadataField; }
            set
            {
                metadataField = value;
                metadataField.PropertyChanged += IsDirty_PropertyChanged;
                metadataField.Changed += changed;
                IsDirty = true;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("wpt")]
        public DirtyCollection<Waypoint> Waypoints
        {
            set
            {
                wptField = value;
                foreach (var point in wptField)
                {
                    point.IsDirty = false;
                    point.PropertyChanged += IsDirty_PropertyChanged;
                }
                wptField.PropertyChanged += IsDirty_PropertyChanged;
                wptField.Changed += changed;
                IsDirty = true;
            }
            get { return wptField; }
        }

        [System.Xml.Serialization.XmlElementAttribute("rte")]
        public DirtyCollection<Route> Routes
        {
            set
            {
                rteField = value;
                foreach (var route in rteField)
                {
                    route.IsDirty = false;
                    route.PropertyChanged += IsDirty_PropertyChanged;
                }
                rteField.PropertyChanged += IsDirty_PropertyChanged;
                rteField.Changed += changed;
                IsDirty = true;
            }
            get { return rteField; }
        }

        [System.Xml.Serialization.XmlElementAttribute("trk")]
        public DirtyCollection<Track> Tracks
        {
            set
            {
                trkField = value;
                foreach (var track in trkField)
                {
                    track.IsDirty = false;
                    track.PropertyChanged += IsDirty_PropertyChanged;
                }
                trkField.PropertyChanged += IsDirty_PropertyChanged;
                trkField.Changed += changed;
                IsDirty = true;
            }
            get { return trkField; }
        }

        public extensions extensions
        {
            get { return extensionsField; }
            set
            {
                extensionsField = value;
                extensionsField.PropertyChanged += IsDirty_PropertyChanged;
                extensionsField.Changed += changed;
                IsDirty = true;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            get { return versionField; }
            set
            {
                versionField = value;
                IsDirty = true;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string creator
        {
            get { return creatorField; }
            set
            {
                creatorField = value;
                IsDirty = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public LineStyle LineStyle
        {
            set
            {
                lineStyle = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public WpStyle WpStyle
        {
            set
            {
                wpStyle = value;
                IsDirty = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public List<string> WpStyles
        {
            get
            {
                if (_wpStyles.Count <= 0)
                {
                    foreach (var waypoint in Waypoints)
                    {
                        _wpStyles.Add(waypoint.WpStyle.ToString());
                    }
                    foreach (var route in Routes)
                    {
                        foreach (var point in route.RoutePoints)
                        {
                            _wpStyles.Add(point.WpStyle.ToString());
                        }
                    }
                    var query = from i in _wpStyles
                        group i by i
                        into g
                        let count = g.Count()
                        orderby count descending
                        select new {Value = g.Key, Count = count};
                    foreach (var rankedStyle in query)
                    {
                        _qWpStyles.Add(rankedStyle.Value);
                    }
                }

                return _qWpStyles;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string WpStyleMostCommon
        {
            get
            {
                if (_wpStyles.Count <= 0)
                {
                    foreach (var waypoint in Waypoints)
                    {
                        _wpStyles.Add(waypoint.WpStyle.ToString());
                    }
                    foreach (var route in Routes)
                    {
                        foreach (var point in route.RoutePoints)
                        {
                            _wpStyles.Add(point.WpStyle.ToString());
                        }
                    }

                    var query = from i in _wpStyles
                                group i by i
                        into g
                        let count = g.Count()
                        orderby count descending
                        select new { Value = g.Key, Count = count };
                    foreach (var rankedStyle in query)
                    {
                        _qWpStyles.Add(rankedStyle.Value);
                    }
                }
                if (_qWpStyles.Any())
                    return _qWpStyles.First();
                else
                    return "";
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string LineStyleMostCommon
        {
            get
            {
                if (_lineStyles.Count <= 0)
                {
                    foreach (var track in Tracks)
                    {
                        _lineStyles.Add(track.LineStyle.ToString());
                    }

                    var query = from i in _lineStyles
                                group i by i
                        into g
                        let count = g.Count()
                        orderby count descending
                        select new { Value = g.Key, Count = count };
                    foreach (var rankedStyle in query)
                    {
                        _qLineStyles.Add(rankedStyle.Value);
                    }
                }
                if (_qLineStyles.Any())
                    return _qLineStyles.First();
                else
                    return "";
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public List<string> LineStyles
        {
            get
            {
                if (_lineStyles.Count <= 0)
                {
                    foreach (var track in Tracks)
                    {
                        _lineStyles.Add(track.LineStyle.ToString());
                    }

                    var query = from i in _lineStyles
                                group i by i
                        into g
                        let count = g.Count()
                        orderby count descending
                        select new { Value = g.Key, Count = count };
                    foreach (var rankedStyle in query)
                    {
                        _qLineStyles.Add(rankedStyle.Value);
                    }
                }

                return _qLineStyles;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string WaypointsCount
        {
            get
            {
                var wptsCnt = 0;
                foreach (var waypoint in Waypoints)
                {
                    wptsCnt += waypoint != null ? 1 : 0;
                }

                return wptsCnt.ToString();
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string RoutesCount
        {
            get
            {
                var routeCnt = 0;
                foreach (var route in Routes)
                {
                    routeCnt += route.RoutePoints != null ? 1 : 0;
                }

                return routeCnt.ToString();
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string RoutePointCount
        {
            get
            {
                var rtePtsCnt = 0;
                foreach (var route in Routes)
                {
                    rtePtsCnt += route.RoutePoints?.Count ?? 0;
                }

                return rtePtsCnt.ToString();
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string TrackCount
        {
            get
            {
                var trkCount = 0;
                foreach (var track in Tracks)
                {
                    trkCount += 1;
                }

                return trkCount.ToString();
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string TrackSegCount
        {
            get
            {
                var trkSegCount = 0;
                foreach (var track in Tracks)
                {
                    trkSegCount += Convert.ToInt32(track.TrackSegCount);
                }

                return trkSegCount.ToString();
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string TrackPointCount
        {
            get
            {
                var trkPtsCnt = 0;
                foreach (var track in Tracks)
                {
                    trkPtsCnt += Convert.ToInt32(track.TrackPointsCount);
                }

                return trkPtsCnt.ToString();
            }
        }

        public void SetWpStyleWpsNode(string aStyleName)
        {
            var tWpStyle = String2WpStyle(aStyleName);
            foreach (var waypoint in Waypoints)
            {
                if (string.IsNullOrEmpty(waypoint.extensions?.WptStyle?.Value))
                {
                    waypoint.WpStyle = tWpStyle;
                }
            }
        }

        public void SetWpStyleExtension(string aStyleName)
        {
            foreach (var waypoint in Waypoints)
            {
                waypoint.WpStyle = String2WpStyle(aStyleName);
            }
        }

        public void SetWpStyle(string aStyleName)
        {
            SetWpStyleWpsNode(aStyleName);
            SetWpStyleExtension(aStyleName);
        }

        public void SetLineStyleExtension(string aStyleName)
        {
            var style = String2LineStyle(aStyleName);
            foreach (var track in Tracks)
            {
                track.LineStyle = style;
            }
        }

        public void SetLineStyle(string aStyleName)
        {
            SetLineStyleExtension(aStyleName);
        }

        private void IsDirty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Debug.WriteLine($"GPX ({name}): PropertyChanged by: {sender}");
            IsDirty = true;
        }

        private void changed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            Debug.WriteLine($"GPX ({name}) Changed by: {sender}");
            IsDirty = true;
        }

        public void CleanMelvatraStyles()
        {
        }

        public void SetAdjustedTimes()
        {
            foreach (var waypoint in Waypoints)
            {
                if (waypoint.extensions != null)
                    waypoint.extensions.TimeAdjusted = false;
                waypoint.AdjustedTime = waypoint.time;
            }
            foreach (var route in Routes)
            {
                foreach (var rtePoint in route.RoutePoints)
                {
                    if (rtePoint.extensions != null)
                        rtePoint.extensions.TimeAdjusted = false;
                    rtePoint.AdjustedTime = rtePoint.time;
                }

            }
            foreach (var track in Tracks)
            {
                foreach (var trackSeg in track.trkseg)
                {
                    foreach (var trkPoint in trackSeg.TrackPoints)
                    {
                        if (trkPoint.extensions != null)
                            trkPoint.extensions.TimeAdjusted = false;
                        trkPoint.AdjustedTime = trkPoint.time;
                    }
                }
            }
        }

        public void SetMelvatraStylesFromExtensions()
        {
        }

        public void SetMelvatraExtensionsFromStyles()
        {
            foreach (var waypoint in Waypoints)
            {
                if (waypoint.extensions == null)
                {
                    waypoint.extensions = new extensions();
                }
                waypoint.extensions.WptStyle = new extensionsWptStyle
                {
                    Value = waypoint.WpStyle.ToString()
                };
                waypoint.extensions.LineStyle = waypoint.LineStyle.ToString();
            }
            foreach (var route in Routes)
            {
                foreach (var rtePoint in route.RoutePoints)
                {
                    if (rtePoint.extensions == null)
                    {
                        rtePoint.extensions = new extensions();
                    }
                    rtePoint.extensions.WptStyle = new extensionsWptStyle
                    {
                        Value = rtePoint.WpStyle.ToString()
                    };
                    rtePoint.extensions.LineStyle = rtePoint.LineStyle.ToString();
                }
            }
            foreach (var track in Tracks)
            {
                foreach (var trackSeg in track.trkseg)
                {
                    foreach (var trkPoint in trackSeg.TrackPoints)
                    {
                        if (trkPoint.extensions == null)
                        {
                            trkPoint.extensions = new extensions();
                        }
                        trkPoint.extensions.WptStyle = new extensionsWptStyle
                        {
                            Value = trkPoint.WpStyle.ToString()
                        };
                        trkPoint.extensions.LineStyle = trkPoint.LineStyle.ToString();
                    }
                }
            }
        }

        public void StartTrack()
        {
            StartTime = DateTime.Now;
            startingTrackPt = Helpers.GetLocation();
            Track myNewTrack = new Track();
            Tracks.Add(myNewTrack);
            myNewTrack.PropertyChanged += IsDirty_PropertyChanged;
            myNewTrack.Changed += changed;
            tempReferenceCount = 1;
            myNewTrack.name = "Track-" + DateTime.Now + "-" + tempReferenceCount;
            Tracks.ItemTrkSegAdded(myNewTrack.name, 0);
            myNewTrack.CreateFirstTrackSeg(startingTrackPt);
        }

        public void ContinueTrack()
        {
            StartTime = DateTime.Now;
            foreach (var track in Tracks)
            {
                if (track.Tracking)
                {
                    startingTrackPt = Helpers.GetLocation();

                    tempReferenceCount = tempReferenceCount + 1;
                    track.TrackSegsAdded(startingTrackPt, tempReferenceCount);
                }
            }
        }

        public void SetTrackLocation()
        {
            OGridService.GInfo gInfo =
               new OGridService.GInfo(Current.Country, GlobalSettings.MaxLevelOfDetail);
            // The record numbers are those of the track being recorded
            Track recording = Tracks.LastOrDefault(x => x.Tracking);
            if (recording != null)
            {
                foreach (var track in Tracks)
                {
                    if (track.Tracking)
                    {
                        for (int i = 0; i < track.trkseg.Count; i++)
                        {
                            track.trkseg[i].SetLocation(gInfo);
                        }
                    }
                }
                foreach (var track in Tracks)
                {
                    if (track.Tracking)
                    {
                        for (int i = 0; i < track.trkseg.Count; i++)
                        {
                            track.trkseg[i].WritePoints(gInfo);
                        }
                    }
                }

                long newLastRecord =
                    recording.trkseg[recording.trkseg.Count - 1].TrackPoints[
                    recording.trkseg[recording.trkseg.Count - 1].TrackPoints.Count - 1].lastRow;

                trackRecordNumber = trackRecordNumber + recording.trkseg.Count;

                if (trackFirstInRecord == 0)
                {
                    trackFirstInRecord = recording.trkseg[0].TrackPoints[0].lastRow - 1;
                    trackLastInRecord = newLastRecord;
                }
                else
                {
                    trackLastInRecord = newLastRecord;
                    if (lastCommit.Ticks + TimeSpan.TicksPerSecond * 3f < DateTime.Now.Ticks)
                    {
                    }
                    else
                    {
                        Debug.WriteLine("Farther commit");
                    }
                }
            }
        }

        public void StopTrack()
        {
            bool oneStillTracking = false;
            foreach (var track in Tracks)
            {
                if (track.Tracking)
                    track.StopTrackSeg();
                if (track.Tracking)
                {
                    track.Tracking = false;
                }
                else
                {
                    oneStillTracking = true;
                }
            }
            if (oneStillTracking)
                CommitLastTrackSegs();
            else
            {
                CommitToDb();
            }
        }

        public void AddWaypoint(Waypoint waypoint)
        {
            waypoint.time = DateTime.Now;
            Waypoints.Add(waypoint);
            if (Current.Country == null)
            {
                Current.Country = "USA";
            }
            OGridService.GInfo gInfo =
                new OGridService.GInfo(Current.Country, GlobalSettings.MaxLevelOfDetail);
            waypoint.SetLocation(gInfo);
            waypoint.CreateWpPoint(gInfo);
            CommitToDb();
            IsDirty = true;
        }
    }
}
