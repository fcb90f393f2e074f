namespace ALVATIA.Map
{
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.topografix.com/GPX/1/1")]
    public partial class email : NotifyingElement
    {
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler Changed;

        private string domainField;
        private string idField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get { return this.idField; }
            set
            {
                this.idField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string domain
        {
            get { return this.domainField; }
            set
            {
                this.domainField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }
    }
}
