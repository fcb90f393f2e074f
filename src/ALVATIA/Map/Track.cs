using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ALVATIA.Grids.GPs;
using TelreTra.OGrids;

using OMN2Core.GPX;
using TelreTra.Utils;
using ALVATIA.Models;

namespace ALVATIA.Map
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("trk", Namespace = "http://www.topografix.com/GPX/1/1")]
    public class Track : OMN2Core.GPX.TreeViewItemBase
    {
        #region CONSTRUCTORE

        public static ItemTappedDelegate ItemTapped;


        private bool _isDirty;
        private bool _showOnMap = false;
        private string cmtField;
        private string descField;
        private extensions extensionsField;
        private ALVATIA.Models.LineStyle lineStyle = null;
        // collection boilerplate
        private DirtyCollection<link> linkField;
        private string nameField;

        private string numberField;
        private string srcField;
        private DirtyCollection<trkseg> trksegField;

        private string typeField;
        private ALVATIA.Models.WpStyle wpStyle = null;

        /// <remarks/>
        public Track() : base()
        {

        }


        private void OnItemTapped()
        {   
            
        }
        #endregion
        #region OVERRIDES
        [XmlIgnore]
        public override DirtyCollection<TreeViewItemBase> Children { get { return new DirtyCollection<TreeViewItemBase>(trkseg ?? new DirtyCollection<trkseg>()); } set { } }

        [XmlIgnore]
        public new bool ShowOnMap { get { return _showOnMap; } set { _showOnMap = value; } }

        [XmlIgnore]
        public new bool IsDirty { get { return _isDirty; } set { _isDirty = value; } }

        [XmlIgnore]
        public string WpStyleMostCommon
        {
            get
            {
                if (trkseg == null)
                {
                    return null;
                }

                var trksegAnyWithTrkpt = trkseg.Any(x => x.TrackPoints != null && x.TrackPoints.Count > 0);

                if (trksegAnyWithTrkpt == false)
                {
                    return null;
                }

                var groupedByWpStyle = from ts in trkseg
                                       from tp in ts.TrackPoints
                                       group tp.WpStyleName ?? "" by tp.WpStyleName ?? "" into g
                                       let count = g.Count()
                                       orderby count descending
                                       select new { count, g.Key };

                var mostCommonWpStyle = groupedByWpStyle.OrderByDescending(x => x.count).FirstOrDefault()?.Key;

                return mostCommonWpStyle;
            }
        }

        [XmlIgnore]
        public string LineStyleMostCommon
        {
            get
            {
                if (trkseg == null)
                {
                    return null;
                }

                var trksegAnyWithTrkpt = trkseg.Any(x => x.TrackPoints != null && x.TrackPoints.Count > 0);

                if (trksegAnyWithTrkpt == false)
                {
                    return null;
                }

                var groupedByLineStyle = from ts in trkseg
                                         from tp in ts.TrackPoints
                                         group tp.LineStyleName ?? "" by tp.LineStyleName ?? "" into g
                                         let count = g.Count()
                                         orderby count descending
                                         select new { count, g.Key };

                var mostCommonLineStyle = groupedByLineStyle.OrderByDescending(x => x.count).FirstOrDefault()?.Key;

                return mostCommonLineStyle;
            }
        }

        public override OMN2Core.GPX.TreeNodeType NodeType { get { return OMN2Core.GPX.TreeNodeType.Folder; } }

        /// <summary>
        /// Penso che serva a dare il nome all'item del treeview e basta, non al nome del file salvato (che viene generato all'inizio del parse!!)
        /// </summary>
        public override string name { get { return _name; } set { _name = value; } }

        #endregion
        #region PROPERTIES, FIRST THE ORIGINAL XSD GPX, _THEN  THE _NEW ONES_ ADDED

        /// <remarks/>
        public string cmt { get { return cmtField; } set { cmtField = value; } }

        /// <remarks/>
        public string desc { get { return descField; } set { descField = value; } }

        /// <remarks/>
        public string src { get { return srcField; } set { srcField = value; } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("link")]
        public DirtyCollection<link> link
        {
            get { return linkField; }
            set { linkField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "nonNegativeInteger")]
        public string number { get { return numberField; } set { numberField = value; } }

        /// <remarks/>
        public string type { get { return typeField; } set { typeField = value; } }

        /// <remarks/>
        public extensions extensions { get { return extensionsField; } set { extensionsField = value; } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("trkseg")]
        public DirtyCollection<trkseg> trkseg
        {
            get { return trksegField; }
            set
            {
                trksegField = value;
                if (value != null)
                {
                    value.CollectionChanged += TrksegField_CollectionChanged;
                    value.CollectionChanged += RaiseChanged;
                }
            }
        }

        /// <summary>
        /// Restituisce true se ha almeno una trkpt selezionata
        /// </summary>
        public bool HasOneOrMoreSelectedTrkPts { get { return trkseg?.Any(x => x.HasOneOrMoreSelectedTrkPts) ?? false; } }

        [XmlIgnore]
        public LineStyle LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; }
        }

        /// <summary>
        /// The colour of the track's line style; blue when it has none.
        /// </summary>
        public SkiaSharp.SKColor TrackColor()
        {
            return lineStyle == null ? SkiaSharp.SKColors.Blue : new SkiaSharp.SKColor(lineStyle.LineRed, lineStyle.LineGreen, lineStyle.LineBlue, lineStyle.LineAlpha);
        }

        [XmlIgnore]
        public WpStyle WpStyle
        {
            get { return wpStyle; }
            set { wpStyle = value; }
        }

        [XmlIgnore]
        public List<string> WpStyles
        {
            get
            {
                return MelvatraStyleManager.WpStylesObs.Select(x => x.Name).Prepend("").ToList();
            }
        }

        [XmlIgnore]
        public List<string> LineStyles
        {
            get
            {
                return MelvatraStyleManager.LineStylesObs.Select(x => x.Name).Prepend("").ToList();
            }
        }

        [XmlIgnore]
        public string TrackPointsCount
        {
            get
            {
                int trkptCount = 0;

                foreach (trkseg ts in trkseg ?? new DirtyCollection<trkseg>())
                {
                    trkptCount += ts.TrackPoints?.Count ?? 0;
                }

                return trkptCount.ToString();
            }
        }

        #endregion
        #region PUB METHODS
        public void SetWpStyleExtension(string aStyleName)
        {
            if (wpStyle != null)
            {
                extensions?.Set("WpType", aStyleName);
            }
        }

        public void SetWpStyle(string aStyleName)
        {
            if (aStyleName != wpStyle?.Name)
            {
                WpStyle tWpStyle = MelvatraStyleManager.WpStylesObs.FirstOrDefault(x => x.Name == aStyleName);

                trkseg?.ToList().ForEach(ts => ts.TrackPoints?.ToList().ForEach(tp =>
                {
                    if (tp.WpStyleName?.StartsWith("Track::") != true)
                    {
                        tp.WpStyleName = tWpStyle != null ? tWpStyle.Name : null;
                    }
                }));
            }
        }

        public void SetLineStyleExtension(string aStyleName)
        {
            if (lineStyle != null)
            {
                extensions?.Set("Track", aStyleName);
                extensions?.Set($"Track::{lineStyle.LineStyleType}", $"{aStyleName.Split(':')[2]}");
            }
        }

        public void SetLineStyle(string aStyleName)
        {
            // se lo stile che mi stanno passando non è quello CORRENTE (in quanto potrei essere di più livelli e stare settando solo quello + _bottom_
            //
            if (aStyleName != lineStyle?.Name)
            {
                LineStyle tLineStyle = MelvatraStyleManager.LineStylesObs.FirstOrDefault(x => x.Name == aStyleName);

                trkseg?.ToList().ForEach(ts => ts.TrackPoints?.ToList().ForEach(tp =>
                {
                    // Se il nuovo stile è di livello SUPERIORE, lo assegno se il pt non ha uno stile proprio oppure ne ha uno di livello più basso
                    //
                    if (tp.LineStyleName != $"{LineStyleTypes.Bottom}" && tp.LineStyleName != (tLineStyle != null ? $"{tLineStyle.LineStyleType}" : null))
                    {
                        tp.LineStyleName = tLineStyle != null ? tLineStyle.LineStyleType.ToString() : null;
                    }
                }));
            }
        }

        /// <summary>
        /// True while a tracklog is being recorded into the track's last segment.
        /// </summary>
        [XmlIgnore]
        public bool Tracking { get; set; }

        [XmlIgnore]
        public string TrackSegCount => $"{trkseg?.Count ?? 0}";

        /// <summary>
        /// Starts recording: a first segment that begins at the position given.
        /// </summary>
        public void CreateFirstTrackSeg(GPGrid_WGS84 aStart)
        {
            trkseg = new DirtyCollection<trkseg>();
            TrackSegsAdded(aStart, 1);
        }

        /// <summary>
        /// Carries on recording in a new segment, the aCount-th of the recording, from the position given.
        /// </summary>
        public void TrackSegsAdded(GPGrid_WGS84 aStart, int aCount)
        {
            if (trkseg == null)
                trkseg = new DirtyCollection<trkseg>();
            var segment = new trkseg { name = $"{name}-{aCount}", Parent = this, ParentId = Id, Id = new ID(GPXManagerUniqueID.NextId) };
            segment.AddWaypoint(new Waypoint(segment.TrackPoints, aStart) { time = System.DateTime.Now });
            trkseg.Add(segment);
            Tracking = true;
            IsDirty = true;
        }

        /// <summary>
        /// Ends the segment being recorded.
        /// </summary>
        public void StopTrackSeg()
        {
            var segment = trkseg?.LastOrDefault();
            if (segment != null)
                segment.IsDirty = true;
            IsDirty = true;
        }

        /// <summary>
        /// Turns the track round: the segments, and the points in each, in reverse order.
        /// </summary>
        public void Reverse()
        {
            if (trkseg == null)
                return;
            var segments = trkseg.Reverse().ToList();
            trkseg.Clear();
            foreach (var segment in segments)
            {
                var points = segment.TrackPoints?.Reverse().ToList() ?? new List<Waypoint>();
                segment.TrackPoints?.Clear();
                foreach (var point in points)
                    segment.TrackPoints.Add(point);
                trkseg.Add(segment);
            }
            IsReversed = true;
            IsDirty = true;
        }

        /// <summary>
        /// After Reverse, the point ahead of each point is the one that was behind it.
        /// </summary>
        public void SwapLatLons()
        {
            foreach (var point in trkseg?.SelectMany(x => x.TrackPoints ?? new DirtyCollection<Waypoint>()) ?? Enumerable.Empty<Waypoint>())
                point.Swap(point.forelat, point.forelon, point.aftLat, point.aftlon);
        }

        public override async System.Threading.Tasks.Task CalculateStats()
        {
            var segments = trkseg?.Where(x => !x.IsDeleted).ToList() ?? new List<trkseg>();
            foreach (var segment in segments)
                await segment.CalculateStats();
            SetStatsFromParts(segments);
        }

        #endregion
        #region PRIVATE METHODS

        private void TrksegField_CollectionChanged(
            System.Object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Returns true if ANY or MORE segments are dirty in this track
            //
            IsDirty = trkseg.Any(ts => ts.IsDirty == true);
        }

        private void IsDirty_PropertyChanged(
            System.Object sender, 
            System.ComponentModel.PropertyChangedEventArgs e)
        {   
            UpdateControls();
        }

        #endregion
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class trkseg : OMN2Core.GPX.TreeViewItemBase
    {
        #region CONSTRUCTOR

        private bool _isDirty;
        private extensions extensionsField;
        private LineStyle lineStyle = null;
        private DirtyCollection<Waypoint> trkptField;
        private WpStyle wpStyle = null;
        private string nameField;

        /// <remarks/>
        public trkseg() : base()
        {
            _name = TelreTra.Utils.StringArtifactsHelper.GetUniqueID("TRACK_SEGMENT_");

        }

        #endregion
        #region OVERRIDES

        /// <summary>
        /// the base class AddToUI method, that reads the Children property, cannot be
        /// used for Track, since it doesn't have children, but trksegs
        /// </summary>
        [XmlIgnore]
        public override DirtyCollection<TreeViewItemBase> Children
        {
            get { return _children; }
            set { }
        }


        [XmlIgnore]
        public override OMN2Core.GPX.TreeNodeType NodeType { get { return OMN2Core.GPX.TreeNodeType.Pointset; } }

        [XmlIgnore]
        public override string name
        {
            get => nameField ?? _name;
            set => nameField = value;
        }


        [XmlIgnore]
        public new bool IsDirty { get { return _isDirty; } set { _isDirty = value; } }


        [XmlIgnore]
        public string WpStyleMostCommon
        {
            get
            {
                if (TrackPoints == null)
                {
                    return null;
                }

                var groupedByWpStyle = from tp in TrackPoints
                                       group tp.WpStyleName ?? "" by tp.WpStyleName ?? "" into g
                                       let count = g.Count()
                                       orderby count descending
                                       select new { count, g.Key };

                var mostCommonWpStyle = groupedByWpStyle.OrderByDescending(x => x.count).FirstOrDefault()?.Key;

                return mostCommonWpStyle;
            }
        }


        [XmlIgnore]
        public string LineStyleMostCommon
        {
            get
            {
                if (TrackPoints == null)
                {
                    return null;
                }

                var groupedByLineStyle = from tp in TrackPoints
                                         group tp.LineStyleName ?? "" by tp.LineStyleName ?? "" into g
                                         let count = g.Count()
                                         orderby count descending
                                         select new { count, g.Key };

                var mostCommonLineStyle = groupedByLineStyle.OrderByDescending(x => x.count).FirstOrDefault()?.Key;

                return mostCommonLineStyle;
            }
        }

        #endregion
        #region PROPS: FIRST THE ORIGINAL ONES FROM THE XSD GPX  _THEN_  THE  _NEW_ ONES ADDED

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("trkpt")]
        public DirtyCollection<Waypoint> TrackPoints
        {
            get { return trkptField; }
            set
            {
                trkptField = value;
                if (value != null)
                    value.CollectionChanged += TrkptField_CollectionChanged;
            }
        }

        /// <remarks/>
        public extensions extensions { get { return extensionsField; } set { extensionsField = value; } }

        /// <summary>
        /// Restituisce true se ha almeno una trkpt selezionata
        /// </summary>
        public bool HasOneOrMoreSelectedTrkPts { get { return TrackPoints?.Any(x => x.IsSelected) ?? false; } }

        [XmlIgnore]
        public LineStyle LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; }
        }

        [XmlIgnore]
        public WpStyle WpStyle
        {
            get { return wpStyle; }
            set { wpStyle = value; }
        }

        [XmlIgnore]
        public List<string> WpStyles
        {
            get
            {
                return MelvatraStyleManager.WpStylesObs.Select(x => x.Name).Prepend("").ToList();
            }
        }

        [XmlIgnore]
        public List<string> LineStyles
        {
            get
            {
                return MelvatraStyleManager.LineStylesObs.Select(x => x.Name).Prepend("").ToList();
            }
        }

        [XmlIgnore]
        public string TrackPointsCount
        {
            get
            {
                return $"{TrackPoints?.Count ?? 0}";
            }
        }

        #endregion

        #region PUBS
        public void SetWpStyleExtension(string aStyleName)
        {
            if (wpStyle != null)
            {
                extensions?.Set("WpType", aStyleName);
            }
        }

        public void SetWpStyle(string aStyleName)
        {
            WpStyle tWpStyle = MelvatraStyleManager.WpStylesObs.FirstOrDefault(x => x.Name == aStyleName);

            // A TRACK SEGMENT HAS NO EXTENSION, ALL Ts have wpStyle as null at the lowest level
            TrackPoints?.ToList().ForEach(tp =>
            {
                // Se _NON_ ha una wpStyle alta
                if (tp.WpStyleName?.StartsWith("Track::", StringComparison.OrdinalIgnoreCase) != true)
                {
                    tp.WpStyleName = tWpStyle != null ? tWpStyle.Name : null;
                }
            });
        }

        public void SetLineStyleExtension(string aStyleName)
        {
            if (lineStyle != null)
            {
                // stile di questo livello
                extensions?.Set("LineType", aStyleName);
                // stov ssetting il bottom del precedente
                extensions?.Set($"LineType::{lineStyle.LineStyleType}", $"{aStyleName.Split(':')[2]}");
            }
        }

        public void SetLineStyle(string aStyleName)
        {
            // se lo stile che mi stanno passando non è quello CORRENTE (in quanto potrei essere di più livelli e stare settando solo quello + _bottom_
            //
            if (aStyleName != lineStyle?.Name)
            {
                LineStyle tLineStyle = MelvatraStyleManager.LineStylesObs.FirstOrDefault(x => x.Name == aStyleName);

                // A TRACK SEGMENT HAS NO EXTENSION, ALL Ts have LineStyle as null at the lowest (=Bottom) level
                TrackPoints?.ToList().ForEach(tp =>
                {
                    // Se il nuovo stile è di livello SUPERIORE, lo assegno se il pt non ha uno stile proprio oppure ne ha uno di minore
                    //
                    if (tp.LineStyleName != $"{LineStyleTypes.Bottom}" && tp.LineStyleName != (tLineStyle != null ? $"{tLineStyle.LineStyleType}" : null))
                    {
                        tp.LineStyleName = tLineStyle != null ? tLineStyle.LineStyleType.ToString() : null;
                    }
                });
            }
        }

        /// <summary>
        /// While its track records, the segment's last segment takes the current position as a new point.
        /// </summary>
        public void SetLocation(OGridService.GInfo aGInfo)
        {
            if (!(Parent is Track track) || !track.Tracking || track.trkseg?.LastOrDefault() != this)
                return;
            var point = new Waypoint(TrackPoints, ALVATIA.Location.Helpers.GetLocation()) { time = DateTime.Now };
            point.SetLocation(aGInfo);
            AddWaypoint(point);
        }

        /// <summary>
        /// Gives each new point its map point and its row number in the recording.
        /// </summary>
        public void WritePoints(OGridService.GInfo aGInfo)
        {
            foreach (var point in TrackPoints?.Where(x => x.lastRow == 0) ?? Enumerable.Empty<Waypoint>())
            {
                point.CreateWpPoint(aGInfo);
                point.lastRow = System.Threading.Interlocked.Increment(ref _rowCount);
            }
        }

        private static long _rowCount;

        public override System.Threading.Tasks.Task CalculateStats()
        {
            SetStatsFromPoints(TrackPoints);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void TrkptField_CollectionChanged(
            System.Object sender, 
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Returns true if ANY or MORE points are dirty in this segment
            //
            IsDirty = TrackPoints.Any(ts => ts.IsDirty == true);
        }

        private void IsDirty_PropertyChanged(
            System.Object sender, 
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateControls();
        }

        #endregion

        /// <summary>
        /// Aggiunge un singolo wpt. 
        /// SE devo aggiungerne di più, fai un setter e assegna ex novo la IList della collection TrackPoints.
        /// https://stackoverflow.com/questions/834014/doing-a-batch-update-to-observablecollection
        /// </summary>
        /// <param name="waypoint"></param>
        public void AddWaypoint(Waypoint waypoint)
        {
            if (TrackPoints == null)
            {
                TrackPoints = new DirtyCollection<Waypoint>();
            }

            if (wpStyle != null)
            {
                waypoint.WpStyleName = wpStyle.Name;
            }

            if (lineStyle != null)
            {
                waypoint.LineStyleName = lineStyle.LineStyleType ==  LineStyleTypes.Top ? lineStyle.Name : $"Track::{lineStyle.LineStyleType}";
            }
            TrackPoints.Add(waypoint);
        }
    }
}
