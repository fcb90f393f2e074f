namespace ALVATIA.Map
{
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.topografix.com/GPX/1/1")]
    public partial class person : NotifyingElement
    {
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler Changed;

        private email emailField;
        private link linkField;
        private string nameField;

        public string name
        {
            get { return this.nameField; }
            set
            {
                this.nameField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        public email email
        {
            get { return this.emailField; }
            set
            {
                this.emailField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        public link link
        {
            get { return this.linkField; }
            set
            {
                this.linkField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }
    }
}
