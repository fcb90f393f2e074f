using System;
using TelreTra.Utils;

namespace ALVATIA.Map
{
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.topografix.com/GPX/1/1")]
    public partial class metadata
    {
        private person authorField;
        private bounds boundsField;
        private copyright copyrightField;
        private string descField;
        private extensions extensionsField;
        private string keywordsField;
        private DirtyCollection<link> linkField;
        private string nameField;
        private bool timeFieldSpecified;

        public string name
        {
            set
            {
                this.nameField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }

        public string desc { 
            set
            {
                this.descField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }

        public person author { 
            set
            {
                this.authorField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }

        public copyright copyright {
            set
            { 
                this.copyrightField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value)); }
        }

        [System.Xml.Serialization.XmlElementAttribute("link")]
        public DirtyCollection<link> link {
            set
            {
                this.linkField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }

        public DateTime time
        {
            set
            {
                this.timeField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timeSpecified
        {
            set
            {
                this.timeFieldSpecified = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }

        public string keywords
        {
            set
            {
                this.keywordsField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }

        public bounds bounds
        {
            set
            {
                this.boundsField = value;
                NotifyPropertyChanged();
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }

        public extensions extensions { 
            set
            {
                this.extensionsField = value;
                Changed?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value));
            }
        }
    }
}
