using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using OMN2Core.GPX;
using TelreTra.Utils;
using TelreTra.OGrids;
using OMN2.ID3;
using ALVATIA.Models;
using OMN2.ModelsDac;
using OMN2.ModelsResources;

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


        private void OnItemTappped()
        {   
            
        }
        #endregion
        #region OVERRIDES
        [XmlIgnore]
        public override DirtyCollection<TreeViewItemBase> Children { set { } }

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
                                       group tp.wpStyle ?? "" by tp.wpStyle ?? "" into g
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
                                         group tp.lineStyle ?? "" by tp.lineStyle ?? "" into g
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
        public override string name { set { _name = value; } }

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
            set { trksegField = value; }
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
                return MapOverlaysLib.ResourcesWpStylesData.Select(x => x.Name).Prepend("").ToList();
            }
        }

        [XmlIgnore]
        public List<string> LineStyles
        {
            get
            {
                return MapOverlaysLib.ResourcesLineStylesData.Select(x => x.Name).Prepend("").ToList();
            }
        }

        [XmlIgnore]
        public string TrackPointsCount
        {
            get
            {
                int trkptCount = 0;

                foreach (trkseg ts in trkseg)
                {
                    trkptCount += ts.TrackPoints.Count;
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
                extensions?.Set("Track", aStyleName);
            }
        }

        public void SetWpStyle(string aStyleName)
        {
            if (aStyleName != wpStyle?.Name)
            {
                WpStyle tWpStyle = MapOverlaysLib.ResourcesWpStylesData.FirstOrDefault(x => x.Name == aStyleName);

                trkseg.ToList().ForEach(ts => ts.TrackPoints.ToList().ForEach(tp =>
                {
                    if (tp.wpStyle?.StartsWith("Track::") != true)
                    {
                        tp.wpStyle = tWpStyle != null ? tWpStyle.Name : null;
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
                LineStyle tLineStyle = MapOverlaysLib.ResourcesLineStylesData.FirstOrDefault(x => x.Name == aStyleName);

                trkseg.ToList().ForEach(ts => ts.TrackPoints.ToList().ForEach(tp =>
                {
                    // Se il nuovo stile è di livello SUPERIORE, lo assegno se il pt non ha uno stile proprio oppure ne ha uno di livello più basso
                    //
                    if (tp.lineStyle != $"{LineStyleTypes.Bottom}" && tp.lineStyle != (tLineStyle != null ? $"{tLineStyle.LineStyleType}" : null))
                    {
                        tp.lineStyle = tLineStyle != null ? tLineStyle.LineStyleType.ToString() : null;
                    }
                }));
            }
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
            set { }
        }


        [XmlIgnore]
        public override OMN2Core.GPX.TreeNodeType NodeType { get { return OMN2Core.GPX.TreeNodeType.Pointset; } }

        public override string name
        {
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
                                       group tp.wpStyle ?? "" by tp.wpStyle ?? "" into g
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
                                         group tp.lineStyle ?? "" by tp.lineStyle ?? "" into g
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
            set { trkptField = value; }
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
                return MapOverlaysLib.ResourcesWpStylesData.Select(x => x.Name).Prepend("").ToList();
            }
        }

        [XmlIgnore]
        public List<string> LineStyles
        {
            get
            {
                return MapOverlaysLib.ResourcesLineStylesData.Select(x => x.Name).Prepend("").ToList();
            }
        }

        [XmlIgnore]
        public string TrackPointsCount
        {
            get
            {
                return $"{TrackPoints.Count}";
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
            WpStyle tWpStyle = MapOverlaysLib.ResourcesWpStylesData.FirstOrDefault(x => x.Name == aStyleName);

            // A TRACK SEGMENT HAS NO EXTENSION, ALL Ts have wpStyle as null at the lowest level
            TrackPoints.ToList().ForEach(tp =>
            {
                // Se _NON_ ha una wpStyle alta
                if (tp.wpStyle?.StartsWith("Track::", StringComparison.OrdinalIgnoreCase) != true)
                {
                    tp.wpStyle = tWpStyle != null ? tWpStyle.Name : null;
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
                LineStyle tLineStyle = MapOverlaysLib.ResourcesLineStylesData.FirstOrDefault(x => x.Name == aStyleName);

                // A TRACK SEGMENT HAS NO EXTENSION, ALL Ts have LineStyle as null at the lowest (=Bottom) level
                TrackPoints.ToList().ForEach(tp =>
                {
                    // Se il nuovo stile è di livello SUPERIORE, lo assegno se il pt non ha uno stile proprio oppure ne ha uno di minore
                    //
                    if (tp.lineStyle != $"{LineStyleTypes.Bottom}" && tp.lineStyle != (tLineStyle != null ? $"{tLineStyle.LineStyleType}" : null))
                    {
                        tp.lineStyle = tLineStyle != null ? tLineStyle.LineStyleType.ToString() : null;
                    }
                });
            }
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
                TrackPoints.CollectionChanged += TrkptField_CollectionChanged;
            }

            if (wpStyle != null)
            {
                waypoint.wpStyle = wpStyle.Name;
            }

            if (lineStyle != null)
            {
                waypoint.lineStyle = lineStyle.LineStyleType ==  LineStyleTypes.Top ? lineStyle.Name : $"Track::{lineStyle.LineStyleType}";
            }
            TrackPoints.Add(waypoint);
        }
    }
}
