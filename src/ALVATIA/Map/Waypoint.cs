namespace ALVATIA.Map {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using ALVATIA.Grids.GPs;
    using OMN2.GPX.GPX11.Waypoints;
    using ALVATIA.Models;
    using OMN3.Map;
    using TelreTra.ExtensionMethods;
    using TelreTra.Map;
    using TelreTra.Utils;
    using TelreTra.OGrids;
    using System.Timers;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <remarks/>
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("wpt", Namespace = "http://www.topografix.com/GPX/1/1")]
    public class Waypoint : OMN2Core.GPX.GPX11.Statistics, INotifyPropertyChanged {
        private readonly System.Timers.Timer aTimer = new System.Timers.Timer();
        private decimal ageofdgpsdataField;

        private bool ageofdgpsdataFieldSpecified;

        private string cmtField;

        private string descField;

        private string dgpsidField;

        private decimal eleField;

        private bool eleFieldSpecified;

        private extensions extensionsField;

        private fix fixField;

        private bool fixFieldSpecified;

        private string _gridRef;

        private decimal geoidheightField;

        private bool geoidheightFieldSpecified;

        private decimal hdopField;

        private bool hdopFieldSpecified;

        private bool _isDirty;

        private bool _isExpanded;

        private bool _isSelected;

        private bool _lockCalculation;

        /// <remarks/>
        [XmlIgnore]
        public ID Id;
        private double latField;

        private double lonField;

        private decimal magvarField;

        private bool magvarFieldSpecified;

        private MapRect mapRect;

        private bool _mouseOver;

        private DirtyCollection<Waypoint> _parent;

        private OMN2Core.GPX.TreeNodeType _parentType = OMN2Core.GPX.TreeNodeType.wpt;

        private decimal pdopField;

        private bool pdopFieldSpecified;

        private Dictionary<int, OPoint> points;

        private string nameField;

        private System.DateTime timeField;

        private string satField;

        private string srcField;

        private string symField;

        private bool timeFieldSpecified;

        private string typeField;

        private decimal vdopField;

        private bool vdopFieldSpecified;

        private GPGrid_WGS84 wgs84Field;

        private ALVATIA.Models.WpStyle wpStyle;

        /// <remarks/>
        [XmlIgnore] public Waypoint WaypointAfter { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        [XmlIgnore] public Waypoint WaypointBefore { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        [XmlIgnore] public List<string> WpStyles { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        [XmlIgnore] public List<string> LineStyles { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        [XmlIgnore] public string LineStyleName { [MethodImpl(MethodImplOptions.NoInlining)] get; set; }
        [XmlIgnore] public string LineStyleNameDE { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        [XmlIgnore] public string WpStyleName { [MethodImpl(MethodImplOptions.NoInlining)] get; set; }
        [XmlIgnore] public string WpStyleNameDE { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <remarks/>
        private ALVATIA.Models.LineStyle lineStyle;
        private TelreTra.Utils.DirtyCollection<link> linkField;
        [XmlIgnore]
        public TelreTra.Utils.DirtyCollection<Waypoint> Parent {
            get => this._parent;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._parent = value;
                this.IsDirty = true;
            }
        }

        [XmlIgnore]
        public OMN2Core.GPX.TreeNodeType ParentType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._parentType = value;
                this.IsDirty = true;
            }
        }

        [XmlIgnore]
        public bool IsSelected {
            get => this._isSelected;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._isSelected = value;
                this.OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public bool IsExpanded {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._isExpanded = value;
                this.OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public bool IsDirty {
            get => this._isDirty;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._isDirty = value;
                this.OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public bool MouseOver {
            get => this._mouseOver;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._mouseOver = value;
                this.OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public GPGrid_WGS84 wgs84 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.wgs84Field = value;
        }

        [XmlIgnore]
        public string GridPosition {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._gridRef = value;
                this.OnPropertyChanged();
            }
        }

        /// <remarks/>
        public decimal ele {
            get {
                return this.eleField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.eleField = value;
                this.EleFormatted = Statics.Utils_Doubles.FormatToImperial(this.eleField, 0, 3)
                                    + " ft";
                this.eleSpecified = true;
            }
        }

        [XmlIgnore]
        public string EleFormatted {
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        /// <remarks/>
        [XmlIgnore]
        public bool eleSpecified {
            get => this.eleFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.eleFieldSpecified = value;
        }

        /// <remarks/>
        public System.DateTime time {
            get {
                return this.timeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.timeField = value;
                this.timeSpecified = true;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool timeSpecified {
            get => this.timeFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.timeFieldSpecified = value;
        }

        /// <remarks/>
        public decimal magvar {
            get {
                return this.magvarField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.magvarField = value;
                this.magvarSpecified = true;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool magvarSpecified {
            get => this.magvarFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.magvarFieldSpecified = value;
        }

        /// <remarks/>
        public decimal geoidheight {
            get {
                return this.geoidheightField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.geoidheightField = value;
                this.geoidheightSpecified = true;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool geoidheightSpecified {
            get => this.geoidheightFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.geoidheightFieldSpecified = value;
        }

        /// <remarks/>
        public string name {
            get => this.nameField;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                try_This.Try(
                    () => this.nameField = (value.Length < 6 ? value : value.Substring(0, 6)).Trim(),
                    () => this.nameField = "Unknown");
                this.nameNoTrim = value;
            }
        }

        [XmlIgnore]
        public string nameNoTrim {
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }


        /// <remarks/>
        public string cmt {
            get => this.cmtField;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set =>
                this.cmtField = value;
        }

        /// <remarks/>
        public string desc {
            get => this.descField;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.descField = value;
        }

        /// <remarks/>
        public string src {
            get => this.srcField;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.srcField = value;
        }

        /// <remarks/>
        [XmlElement("link")]
        public TelreTra.Utils.DirtyCollection<link> link {
            get => this.linkField;

            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set => this.linkField = value;
        }

        /// <remarks/>
        public string sym {
            get => this.symField;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.symField = value;
        }

        /// <remarks/>
        public string type {
            get => this.typeField;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.typeField = value;
        }

        /// <remarks/>
        public fix fix {
            get => this.fixField;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.fixField = value;
                this.fixSpecified = true;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool fixSpecified {
            get => this.fixFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.fixFieldSpecified = value;
        }

        /// <remarks/>
        [XmlElement(DataType = "nonNegativeInteger")]
        public string sat {
            get => this.satField;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.satField = value;
        }

        /// <remarks/>
        public decimal hdop {
            get {
                return this.hdopField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.hdopField = value;
                this.hdopSpecified = true;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool hdopSpecified {
            get => this.hdopFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.hdopFieldSpecified = value;
        }

        /// <remarks/>
        public decimal vdop {
            get {
                return this.vdopField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.vdopField = value;
                this.vdopSpecified = true;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool vdopSpecified {
            get => this.vdopFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.vdopFieldSpecified = value;
        }

        /// <remarks/>
        public decimal pdop {
            get {
                return this.pdopField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.pdopField = value;
                this.pdopSpecified = true;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool pdopSpecified {
            get => this.pdopFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.pdopFieldSpecified = value;
        }

        /// <remarks/>
        public decimal ageofdgpsdata {
            get {
                return this.ageofdgpsdataField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.ageofdgpsdataField = value;
                this.ageofdgpsdataSpecified = true;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool ageofdgpsdataSpecified {
            get => this.ageofdgpsdataFieldSpecified;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.ageofdgpsdataFieldSpecified = value;
        }

        /// <remarks/>
        [XmlElement(DataType = "integer")]
        public string dgpsid {
            get => this.dgpsidField;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.dgpsidField = value;
        }

        /// <remarks/>
        public extensions extensions {
            get => this.extensionsField;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.extensionsField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public double lat {
            get => this.latField;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.latField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public double lon {
            get => this.lonField;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.lonField = value;
        }

        [XmlIgnore]
        public OMN3.Map.wgs84Pt Wgs84Pt {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.WGS84Pt = value;
        }

        private OMN3.Map.wgs84Pt WGS84Pt { get; set; }

        [XmlIgnore]
        public ALVATIA.Models.LineStyle LineStyle {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                ALVATIA.Models.LineStyle styl = null;
                if (this._isDirty) {
                    if (this.extensions != null && this.extensions.ItemsElementName.Any()) {
                        if (this.extensions.Any != null) {
                            // ReSharper disable once PossibleMultipleEnumeration
                            foreach (var xml in this.extensions.Any)
                                if (xml.ChildNodes[2] != null) {
                                    if (xml.ChildNodes[2].Name == "trk_Color") {
                                        var v = xml.ChildNodes[2].InnerText.HexStringToInt32();

                                        styl = this.lineStyle = Models.LineStyle.FromARGB(v);
                                    }

                                    if (xml.ChildNodes[2].Name == "rte_Color") {
                                        var v = xml.ChildNodes[2].InnerText.HexStringToInt32();

                                        styl = this.lineStyle = Models.LineStyle.FromARGB(v);
                                    }

                                    if (xml.ChildNodes[2].Name == "Line") {
                                        styl = this.lineStyle =
                                                   Models.MelvatraStyleManager.LineStyles[
                                                       xml.ChildNodes[2].InnerText];
                                    }
                                }

                            if (styl == null) {
                                styl =
                                    this.lineStyle =
                                        Models.MelvatraStyleManager.LineStyles["Orange"];
                            }

                            return this.lineStyle;
                        }

                        if (styl == null) {
                            styl = this.lineStyle = Models.MelvatraStyleManager.LineStyles["Orange"];
                        }

                        return styl;
                    }

                    // Default return on null line style that should not be used.
                    return this.lineStyle ?? Models.LineStyle.FromARGB((int)Statics.PolyData.DefLine.Colour);
                }

                return this.lineStyle;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.lineStyle = value;
        }

        [XmlIgnore]
        public ALVATIA.Models.WpStyle WpStyle {
            get => this.wpStyle;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.wpStyle = value;
        }

        #region INotifyPropertyChanged Members

        /// <summary>The property changed event handler.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Waypoint() {
        }

        /// <summary>Initializes a new instance of the <see cref="Waypoint" /> class.</summary>
        /// <param name="aParent"></param>
        /// <param name="wgs84Pt">The WGS 84 point.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Waypoint(DirtyCollection<Waypoint> aParent, wgs84Pt wgs84Pt, MapRect mapRect) {
            this.Parent = aParent;
            this.Wgs84Pt = wgs84Pt;
            this.lat = wgs84Pt.lat;
            this.lon = wgs84Pt.lon;
            this.ele = (decimal)wgs84Pt.DHeight;
            this.eleSpecified = true;
            this.mapRect = mapRect;
            this.IsDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Waypoint(DirtyCollection<Waypoint> aParent) {
            this.wgs84 = new GPGrid_WGS84();
            this.Parent = aParent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Waypoint(DirtyCollection<Waypoint> aParent, string aSym, double aLat, double aLon)
        {
            this.Parent = aParent;
            this.sym = aSym;
            this.lat = aLat;
            this.lon = aLon;
            this.eleSpecified = false;
            this.nameNoTrim = this.name = this.ToString();
            this.IsDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Waypoint(DirtyCollection<Waypoint> aParent, string aSym, wgs84Pt wgs84Pt, MapRect mapRect) : this(
            aParent,
            wgs84Pt,
            mapRect) {
            this.sym = aSym;
            this.nameNoTrim = this.name = this.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Waypoint(DirtyCollection<Waypoint> aParent, GPGrid_WGS84 wGS84) {
            this.Parent = aParent;
            this.SetLocation(wGS84);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAdjustedTime(int aHours)
        {
            var adjustedTime = new gpxw_WaypointAdjustedTime();
            adjustedTime.AdjTime = aHours;
            if (this.extensions != null && this.extensions.Any != null) {
                var i = 0;
                foreach (var v in this.extensions.Any) {
                    if (v.Name.Contains("Adj")) {
                        this.extensions.Any[i].InnerText =
                            adjustedTime.ToString();
                    }
                    ++i;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetWpStyleExtension(string aStyleName) {
            // Set waypoint style extension.
            var styleExtension = new gpxw_WaypointStyle_ext();
            var adjustedTime = new gpxw_WaypointAdjustedTime();
            styleExtension.wpstyle = int.Parse(aStyleName);
            adjustedTime.AdjTime = 0;

            this.WpStyle = Models.MelvatraStyleManager.WpStylesObs[int.Parse(aStyleName)];
            try {
                if (this.extensions != null && this.extensions.Any != null) {
                    foreach (var v in this.extensions.Any) {
                        if (v != null) {
                            if (v.Name.Contains("Adj")) {
                                v.InnerText = adjustedTime.ToString();
                            }

                            if (v.Name.Contains("wpstyle")) {
                                v.InnerText = styleExtension.ToString();
                            }
                        }
                    }
                }
            }

            catch (Exception f) {
#if DEBUG

// ReSharper disable once LocalizableElement
                Console.WriteLine($@"Set Style Extension Issue: {f.ToString()}");
#endif

                throw;
            }
        }

        /// <summary>Sets the WpStyle according to the name acquired from .</summary>
        /// <param name="aStyleName">Name of the a style.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetWpStyle(string aStyleName) {
            this.WpStyle = Models.MelvatraStyleManager.WpStylesObs[int.Parse(aStyleName)];
        }

        /// <summary>Sets the line style extension.</summary>
        /// <param name="aStyleName">Name of the a style.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLineStyleExtension(string aStyleName) {
            var styl = this.LineStyle = Models.MelvatraStyleManager.LineStyles[aStyleName];
            if (this.extensions != null && this.extensions.Any != null && this.extensions.Any.Length > 0) {
                var extensionElements = this.extensions.Any;
                var elementName =
                    extensionElements[0] == null
                        ? null
                        : (extensionElements[0].Name.Contains("trk")
                               ? "trk_Color"
                               : (extensionElements[0].Name.Contains("rte")
                                      ? "rte_Color"
                                      : (extensionElements[0].Name.Contains("Line") ? "Line" : null)));
                if (elementName != null) {
                    foreach (var v in extensionElements) {
                        if (v != null && v.Name.Contains(elementName)) {
                            if (elementName == "Line") {
                                v.InnerText = aStyleName;
                            }
                            else {
                                v.InnerText = $@"{styl.ToInt()}";
                            }
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLineStyle(string aStyleName) {
            this.lineStyle = Models.MelvatraStyleManager.LineStyles[aStyleName];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLocation(GPGrid_WGS84 WGS84Value) {
            this.wgs84 = WGS84Value;
            this.ele = (decimal)WGS84Value.Height;
            this.eleSpecified = true;
            this.lat = WGS84Value.Latitude.Value;
            this.lon = WGS84Value.Longitude.Value;
        }

        /// <summary>
        /// The id of the GPX, route or track segment the point is in.
        /// </summary>
        [XmlIgnore]
        public ID ParentId { get; set; }

        /// <summary>
        /// What kind of GPX point this is: a track point, a route point or a waypoint.
        /// </summary>
        [XmlIgnore]
        public BaseTypesGPX BaseType => trkseg != null ? BaseTypesGPX.trkpt
            : _parentType == OMN2Core.GPX.TreeNodeType.Route ? BaseTypesGPX.rtept : BaseTypesGPX.wpt;

        /// <summary>
        /// The name, with the point's place in its list when another point there has the same name.
        /// </summary>
        public string GetUniqueName()
        {
            return _parent != null && _parent.Any(x => x != this && x.name == name) ? $"{name} ({_parent.IndexOf(this) + 1})" : name;
        }

        /// <summary>
        /// The point as the editor's lists show it: its name, position and height.
        /// </summary>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1:0.00000} {2:0.00000}{3}",
                this.name, this.lat, this.lon, this.eleSpecified ? $" {this.ele:0} m" : "");
        }

        /// <summary>
        /// The track segment of a track point.
        /// </summary>
        [XmlIgnore]
        public trkseg trkseg { get; set; }

        /// <summary>
        /// Selected on the map rather than in the lists.
        /// </summary>
        [XmlIgnore]
        public bool IsMelvatraSelected { get; set; }

        /// <summary>
        /// The colour of the band drawn round the point: the highlight while it is selected.
        /// </summary>
        [XmlIgnore]
        public ALVATIA.Models.LineStyle BandColor { get; set; }

        [XmlIgnore]
        public OMN2.Enums.MapSymbols MapSymbol =>
            Enum.TryParse(this.sym, out OMN2.Enums.MapSymbols symbol) ? symbol : OMN2.Enums.MapSymbols.Unknown;

        /// <summary>
        /// The symbol the file gave, when it is none of the app's symbols.
        /// </summary>
        [XmlIgnore]
        public string ForeUnknown =>
            string.IsNullOrEmpty(this.sym) || Enum.TryParse(this.sym, out OMN2.Enums.MapSymbols _) ? null : this.sym;

        [XmlIgnore]
        public string MapSymbolString {
            get => this.sym;
            set {
                this.sym = value;
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// The positions of the points ahead of and behind this one.
        /// </summary>
        [XmlIgnore] public double? forelat { get; set; }
        [XmlIgnore] public double? forelon { get; set; }
        [XmlIgnore] public double? aftLat { get; set; }
        [XmlIgnore] public double? aftlon { get; set; }

        [XmlIgnore]
        public System.DateTime AdjustedTime { get; set; }

        /// <summary>
        /// The row of the recording the point was written to; 0 until it is written.
        /// </summary>
        [XmlIgnore]
        public long lastRow { get; set; }

        /// <summary>
        /// The style name of a route point.
        /// </summary>
        [XmlIgnore]
        public string Style {
            get => this.extensions?.iSymbol?.wpStyle ?? this.WpStyleName;
            set {
                this.WpStyleName = value;
                if (this.extensions?.iSymbol != null)
                    this.extensions.iSymbol.wpStyle = value;
            }
        }

        [XmlIgnore]
        public WaypointProjection Projection => new WaypointProjection { PrevProj = new wgs84Pt(this.lon * 1000000, this.lat * 1000000) };

        public class WaypointProjection
        {
            public wgs84Pt PrevProj { get; set; }
        }

        /// <summary>
        /// Gives the point the fore and aft positions given, the other way round.
        /// </summary>
        public void Swap(double? aForeLat, double? aForeLon, double? aAftLat, double? aAftLon) {
            this.forelat = aAftLat;
            this.forelon = aAftLon;
            this.aftLat = aForeLat;
            this.aftlon = aForeLon;
        }

        public void SetBandColor() {
            this.BandColor = this.IsSelected || this.IsMelvatraSelected
                ? TelreTra.MapColoursHelper.FromString(ALVATIA.TestSettings.WpHighlight)
                : null;
        }

        /// <summary>
        /// The loaded GPX the point belongs to.
        /// </summary>
        public GPX GetGPX() {
            return GPXManager.GPXS.FirstOrDefault(x => x.Waypoints?.Contains(this) == true || x.RoutePoints.Contains(this) || x.TrackPoints.Contains(this));
        }

        /// <summary>
        /// Sets the grid reference shown for the point: in the British or Irish grid in those
        /// countries, else its latitude and longitude.
        /// </summary>
        public void SetLocation(OGridService.GInfo aGInfo) {
            IGP wgs84 = new GPGrid_WGS84 { Latitude = this.lat, Longitude = this.lon };
            switch (aGInfo.Country?.ToUpperInvariant()) {
                case "UK":
                case "GB": {
                    IGP osgb = new GPGrid_OSGB();
                    GPConvert.ConvertTo(ref osgb, wgs84);
                    var grid = (GPGrid_OSGB)osgb;
                    this.GridPosition = $"{grid.squareNameValue} {grid.xValue % 100000:00000} {grid.yValue % 100000:00000}";
                    break;
                }
                case "IE":
                case "IRL": {
                    IGP osi = new GPGrid_OSI();
                    GPConvert.ConvertTo(ref osi, wgs84);
                    var grid = (GPGrid_OSI)osi;
                    this.GridPosition = $"{grid.squareNameValue} {grid.xValue % 100000:00000} {grid.yValue % 100000:00000}";
                    break;
                }
                default:
                    this.GridPosition = $"{this.lat:0.00000} {this.lon:0.00000}";
                    break;
            }
        }

        /// <summary>
        /// Keeps the point's position on the map at the deepest level of detail.
        /// </summary>
        public void CreateWpPoint(OGridService.GInfo aGInfo) {
            var pixel = omn3Functions.Shared.Map.GoogleMaps.LatLonToPixel(this.lat, this.lon, aGInfo.MaxLevelOfDetail);
            this.points = this.points ?? new Dictionary<int, OPoint>();
            this.points[aGInfo.MaxLevelOfDetail] = new OPoint((float)pixel.X, (float)pixel.Y, 0, aGInfo.MaxLevelOfDetail);
        }

        /// <summary>
        /// The statistics of the leg from the point before this one in its list.
        /// </summary>
        public override System.Threading.Tasks.Task CalculateStats() {
            int index = this._parent?.IndexOf(this) ?? -1;
            this.SetStatsFromPoints(index > 0 ? new List<Waypoint> { this._parent[index - 1], this } : new List<Waypoint> { this });
            return System.Threading.Tasks.Task.CompletedTask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
