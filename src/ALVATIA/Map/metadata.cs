using System;
using TelreTra.Utils;

namespace ALVATIA.Map
{
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.topografix.com/GPX/1/1")]
    public partial class metadata : NotifyingElement
    {
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler Changed;

        private person authorField;
        private bounds boundsField;
        private copyright copyrightField;
        private string descField;
        private extensions extensionsField;
        private string keywordsField;
        private DirtyCollection<link> linkField;
        private string nameField;
        private System.DateTime timeField;
        private bool timeFieldSpecified;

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

        public string desc { 
            get { return this.descField; }
            set
            {
                this.descField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        public person author { 
            get { return this.authorField; }
            set
            {
                this.authorField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        public copyright copyright {
            get { return this.copyrightField; }
            set
            { 
                this.copyrightField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value)); }
        }

        [System.Xml.Serialization.XmlElementAttribute("link")]
        public DirtyCollection<link> link {
            get { return this.linkField; }
            set
            {
                this.linkField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        public DateTime time
        {
            get { return this.timeField; }
            set
            {
                this.timeField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timeSpecified
        {
            get { return this.timeFieldSpecified; }
            set
            {
                this.timeFieldSpecified = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        public string keywords
        {
            get { return this.keywordsField; }
            set
            {
                this.keywordsField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        public bounds bounds
        {
            get { return this.boundsField; }
            set
            {
                this.boundsField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }

        public extensions extensions { 
            get { return this.extensionsField; }
            set
            {
                this.extensionsField = value;
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, value));
            }
        }
    }
}
