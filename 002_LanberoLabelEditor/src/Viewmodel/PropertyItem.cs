/*
 * Holds one serializable dynamic label field whose IsUsed and PropertyPath setters raise
 * PropertyChanged only on a real change, so bound WPF views refresh. Description and PropertyName
 * are plain auto-properties and send no notification. The static ItemsList reads the shared set of
 * fields from application resources.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Lanbero.LabelEditor.Viewmodel
{
    [DataContract]
    public class PropertyItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns null, not an empty sequence, when the Dynamic_Fields resource is missing or is
        /// not an ArrayList; Cast is lazy, so a non-PropertyItem element throws only during
        /// enumeration.
        /// </summary>
        public static IEnumerable<PropertyItem> ItemsList
        {
            get
            {                
                //populate the controls list with our static control information
                var items = Application.Current.Resources["Dynamic_Fields"] as ArrayList;

                if (items != null)
                    return (items.Cast<PropertyItem>());
                else return null;

            }

        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        [DataMember]
        public string Description
        {
            get; set;
        }

        [DataMember]
        public string PropertyName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsUsed
        {
            get
            {
                return (_IsUsed);
            }
            set
            {
                // Setting true twice raises one event, because the second assignment matches the
                // stored value.
                if (value != _IsUsed)
                {
                    _IsUsed = value;
                    OnPropertyChanged("IsUsed");
                }

            }
        }
        bool _IsUsed;

        [DataMember]
        public string PropertyPath
        {
            get
            {
                return (_PropertyPath);
            }
            set
            {
                // String inequality compares contents, so assigning an equal string raises
                // nothing.
                if (value != _PropertyPath)
                {
                    _PropertyPath = value;
                    OnPropertyChanged("PropertyPath");
                }
            }
        }
        string _PropertyPath;


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The text of this field for a medium: the values the resolver gives for PropertyName, one
        /// a line. Without a resolver (in the editor) it returns null and the item keeps its text.
        /// </summary>
        public string ResolveText(System.Func<object, string, List<string>> resolver, object medium)
        {
            if (resolver == null)
                return null;
            List<string> values = resolver(medium, PropertyName);
            return values == null ? string.Empty : string.Join(System.Environment.NewLine, values);
        }

    }
}
