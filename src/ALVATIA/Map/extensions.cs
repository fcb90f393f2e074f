using System;
using System.Xml;

namespace ALVATIA.Map
{
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.topografix.com/GPX/1/1")]
    public partial class extensions
    {
        private XmlElement[] anyField;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public XmlElement[] Any
        {
            set
            {
                this.anyField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
            get { return this.anyField; }
        }

        public void addStyleExtension(string aName = "Default")
        {
            foreach (XmlElement anyElement in Any ?? new XmlElement[0])
            {
                if (anyElement.Name == "om:ext1" && anyElement.InnerXml.Contains(aName))
                {
                    return;
                }
            }
            long layers = ALVATIA.TestSettings.BitmapLayers;
            if (aName.Contains("MSL"))
            {
                layers = layers | BitmapLayer.Msl;
            } else
            if (aName.Contains("Quadrant"))
            {
                layers = layers | BitmapLayer.Quadrant;
            }
            else
                if (aName.Contains("SN"))
            {
                layers = layers | BitmapLayer.Cib;
            }

            var el = new System.Xml.XmlElement[1];
            el[0] = Map.GPX.MakeXml("ext1", 
$@"<om:base xmlns:om=""http://www.topografix.com/GPX/1/1"">
    <om:boxColor>
        {TestSettings.WpDefaultBox}
    </om:boxColor>
    <om:borderColor>
        {TestSettings.WpDefaultBorder}
    </om:borderColor> // CB3535C0
    <om:blinkColor>
        {TestSettings.WpDefaultBlink}
    </om:blinkColor>
    <om:defaultColor>
        {TestSettings.WpDefaultPoly}
    </om:defaultColor>
    <om:fillColor>
        {TestSettings.fillColor}
    </om:fillColor>
    <om:highlightColor>
        {TestSettings.WpHighlight}
    </om:highlightColor>
    <om:lineColor>
        {TestSettings.lineColor}
    </om:lineColor>
    <om:name>
        {aName}
    </om:name>
    <om:polyColor>
        {TestSettings.polyColor}
    </om:polyColor>
    <om:polyOutColor>
        {TestSettings.polyOutColor}
    </om:polyOutColor>
    <om:remoteColor>
        {TestSettings.WpDefaultRemote}
    </om:remoteColor>
    <om:lineHighlightColor>
        {TestSettings.lineHiliteColor}
    </om:lineHighlightColor>
    <om:fillHighlightColor>
        {TestSettings.fillHiliteColor}
    </om:fillHighlightColor>
    <om:layer>
        {layers}
    </om:layer>
    <om:text>
        {TestSettings.WptPolyText}
    </om:text>
    <om:texthighlight>
        {TestSettings.WptPolyTextHighlight}
    </om:texthighlight>
</om:base>
");
            Any = Map.GPX.addToXmlArray(Any, el);
        }
    }
}
