using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using ALVATIA.Models;

namespace ALVATIA.Map
{
    /// <summary>
    /// The app's own values in a GPX extensions element. Each is kept as an element of Any, so it
    /// is saved and loaded with the file: a keyed value as &lt;om:value key="..."&gt;, a route
    /// point's symbol and line as &lt;om:iSymbol&gt; and &lt;om:iLine&gt; with attributes.
    /// </summary>
    public partial class extensions : NotifyingElement
    {
        public const string Namespace = "http://www.melvatra.com/GPX/1/1";
        private const string Prefix = "om";

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler Changed;

        [XmlIgnore]
        public IEnumerable<string> ItemsElementName => (Any ?? new XmlElement[0]).Select(x => x.Name);

        [XmlIgnore]
        public extensionsWptStyle WptStyle
        {
            get => Get("WptStyle") is string value ? new extensionsWptStyle { Value = value } : null;
            set => Set("WptStyle", value?.Value);
        }

        [XmlIgnore]
        public string LineStyle
        {
            get => Get("LineStyle");
            set => Set("LineStyle", value);
        }

        [XmlIgnore]
        public bool TimeAdjusted
        {
            get => Get("TimeAdjusted") == "true";
            set => Set("TimeAdjusted", value ? "true" : "false");
        }

        [XmlIgnore]
        public SymbolExtension iSymbol => Element("iSymbol") is XmlElement element ? new SymbolExtension(element) : null;

        [XmlIgnore]
        public LineExtension iLine => Element("iLine") is XmlElement element ? new LineExtension(element) : null;

        /// <summary>
        /// The extensions of each route point that a route keeps in its own extensions.
        /// </summary>
        [XmlIgnore]
        public List<RoutePointExtension> RoutePointExtensions =>
            (Any ?? new XmlElement[0]).Where(x => x.LocalName == "RtePt")
                .Select(x => new RoutePointExtension { RtePt = new extensions { anyField = x.ChildNodes.OfType<XmlElement>().ToArray() } })
                .ToList();

        /// <summary>
        /// Sets the keyed value, adding it when it is new and removing it when the value is null.
        /// </summary>
        public void Set(string aKey, string aValue)
        {
            var elements = (Any ?? new XmlElement[0]).Where(x => !IsValue(x, aKey)).ToList();
            if (aValue != null)
            {
                var element = new XmlDocument().CreateElement(Prefix, "value", Namespace);
                element.SetAttribute("key", aKey);
                element.InnerText = aValue;
                elements.Add(element);
            }
            Any = elements.ToArray();
        }

        /// <summary>
        /// The line style whose name the route's line uses, if there is one.
        /// </summary>
        public LineStyle GetRouteOfLineStyle(string aLineStyle)
        {
            return Shared.LineLibrary.GetLineStyle(aLineStyle);
        }

        private string Get(string aKey) => Any?.FirstOrDefault(x => IsValue(x, aKey))?.InnerText;

        private XmlElement Element(string aLocalName) => Any?.FirstOrDefault(x => x.LocalName == aLocalName);

        private static bool IsValue(XmlElement element, string aKey) =>
            element.LocalName == "value" && element.NamespaceURI == Namespace && element.GetAttribute("key") == aKey;
    }

    public class extensionsWptStyle
    {
        public string Value { get; set; }
    }

    /// <summary>
    /// The style of a route point: &lt;om:iSymbol wpStyle="..." auto="..."/&gt;.
    /// </summary>
    public class SymbolExtension
    {
        private readonly XmlElement _element;

        public SymbolExtension(XmlElement element)
        {
            _element = element;
        }

        public string wpStyle
        {
            get => _element.HasAttribute("wpStyle") ? _element.GetAttribute("wpStyle") : null;
            set => _element.SetAttribute("wpStyle", value);
        }

        public bool auto => _element.GetAttribute("auto") == "true";
    }

    /// <summary>
    /// The line from a route point to the next: &lt;om:iLine lineStyle="..." WpProximityDetail="..."/&gt;.
    /// </summary>
    public class LineExtension
    {
        private readonly XmlElement _element;

        public LineExtension(XmlElement element)
        {
            _element = element;
        }

        public string lineStyle
        {
            get => _element.HasAttribute("lineStyle") ? _element.GetAttribute("lineStyle") : null;
            set => _element.SetAttribute("lineStyle", value);
        }

        public int WpProximityDetail
        {
            get => int.TryParse(_element.GetAttribute("WpProximityDetail"), out int metres) ? metres : 0;
            set => _element.SetAttribute("WpProximityDetail", value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class RoutePointExtension
    {
        public extensions RtePt { get; set; }
    }
}
