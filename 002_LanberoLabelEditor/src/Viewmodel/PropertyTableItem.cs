/*
 * Describes one dynamic table definition: titles, column count, column width strings, content
 * texts and the property path it is bound to. PropertyChanged is raised for IsUsed, PropertyPath
 * and column definition changes. Column widths live in an ObservableCollection but are serialized
 * through a plain string array, whose setter refills the collection. Available definitions are
 * read from the application's Dynamic_Tables resource.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace Lanbero.LabelEditor.Viewmodel
{
    [DataContract]
    public class PropertyTableItem : INotifyPropertyChanged
    {
        #region constructor

        public PropertyTableItem()
        {
            // DataContractSerializer does not run constructors, so after deserialization
            // ContentTexts holds whatever was serialized rather than this empty list.
            ContentTexts = new List<string>();
        }

        #endregion //constructor

        #region general methods

        private void ColumnDefinitionsChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Every collection change, including Clear and each single Add, raises one
            // ColumnDefinitions notification; a DynamicTableViewmodel that subscribed forwards it
            // as PropertyType.
            OnPropertyChanged("ColumnDefinitions");
        }

        /// <summary>
        /// Returns the List tof all available DynamicTable-Resources.
        /// they have to be declared in the "Dynamic_Tables" ArrayList of the wpf resources
        /// </summary>
        public static IEnumerable<PropertyTableItem> TableItemsList
        {
            get
            {
                // The as-cast yields null when the key is missing or the resource is not an
                // ArrayList, and both cases return null rather than an empty sequence.
                ArrayList AL = Application.Current.Resources["Dynamic_Tables"] as ArrayList;
                if (AL != null)
                {
                    // Cast is lazy, so an element that is not a PropertyTableItem throws
                    // InvalidCastException only while the result is enumerated. The returned items
                    // are the shared resource instances.
                    return AL.Cast<PropertyTableItem>();
                }
                return null;
            }
        }

        #endregion //general methods

        #region public data

        /// <summary>
        /// The (string) Resource-Key for the Description of the Viemwodel
        /// </summary>
        [DataMember()]
        public string Description { get; set; }

        /// <summary>
        /// The string resource which describes the assigned propertypath
        /// </summary>
        [DataMember()]
        public string PropertyName { get; set; }

        /// <summary>
        /// IsUsed notifies on change. Description, PropertyName, Columns, Titles and ContentTexts
        /// are plain auto properties whose changes raise nothing.
        /// </summary>
        private bool _IsUsed;
        /// <summary>
        /// Specifies, if the Property is currently used
        /// to avoid usage twice
        /// </summary>
        [DataMember()]
        public bool IsUsed 
        {
            get { return _IsUsed; }
            set
            {
                if (value == _IsUsed)
                    return;

                _IsUsed = value;
                OnPropertyChanged("IsUsed");
            }
        }

        /// <summary>
        /// The number of columns of the Table
        /// usually the same as the length of the titles
        /// Column Width-Format: [Position in dynamic table]%[Relative Width]
        /// eg. 0%1;1%0.667*;2%10
        /// </summary>
        [DataMember()]
        public int Columns { get; set; }

        /// <summary>
        /// The titles of each column
        /// (table will have the same number of columns and titles)
        /// </summary>
        [DataMember()]
        public string[] Titles { get; set; }

        /// <summary>
        /// The (string) List of ContentTexts of the Table
        /// only values, which are assigned to a property will be 
        /// serilaized.
        /// </summary>
        [DataMember()]
        public List<string> ContentTexts { get; set; }


        [DataMember()]
        public string[] SerializableColumnDefinitions
        {
            get
            {
                // Copies into a new array so the serialized form does not depend on the observable
                // collection type.
                string[] result = new string[ColumnDefinitions.Count];
                for (int i = 0; i < ColumnDefinitions.Count; i++ )
                {
                    result[i] = ColumnDefinitions[i];
                }
                return result;
            }
            set
            {
                // A null array leaves the current definitions; otherwise they are replaced.
                // Example: three values give one reset and three add notifications, four in all.
                if (value != null)
                {
                    this.ColumnDefinitions.Clear();
                    for (int i = 0; i < value.Length; i++)
                    {
                        this.ColumnDefinitions.Add(value[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Stays null until ColumnDefinitions is first read.
        /// </summary>
        private ObservableCollection<string> _ColumnDefinitions;

        /// <summary>
        /// The (string) containing the column Width definitions
        /// </summary>
        public ObservableCollection<string> ColumnDefinitions 
        {
            get
            {
                // Created lazily because deserialization skips the constructor; the array setter
                // above reads this getter and so always finds a collection.
                if (_ColumnDefinitions == null)
                {
                    _ColumnDefinitions = new ObservableCollection<string>();
                    _ColumnDefinitions.CollectionChanged += ColumnDefinitionsChanged;
                }
                return _ColumnDefinitions;
            } 
            set
            {
                if (value == _ColumnDefinitions)
                    return;
                if (_ColumnDefinitions != null)
                    _ColumnDefinitions.CollectionChanged -= ColumnDefinitionsChanged;
                _ColumnDefinitions = value;
                if (_ColumnDefinitions != null)
                    _ColumnDefinitions.CollectionChanged += ColumnDefinitionsChanged;
                OnPropertyChanged("ColumnDefinitions");
            }
        }

        private string _PropertyPath;

        /// <summary>
        /// The propertyPath in C#-Style, which will updated after choosing
        /// a new Property.
        /// Updated propertys will be bound to the dynamic Table
        /// Database search will be: Databinding\Key= _PropertyPath 
        /// </summary>
        [DataMember()]
        public string PropertyPath
        {
            get { return _PropertyPath; }
            set
            {
                if (value == _PropertyPath)
                    return;
                _PropertyPath = value;
                OnPropertyChanged("PropertyPath");
            }
        }
        #endregion public data

        #region INotifyPropertyChanged Members

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// Fills ContentTexts with the cells the resolver gives for PropertyName (row by row,
        /// Columns cells a row, the last row padded with empty cells) and returns the number of
        /// rows. Without a resolver (in the editor) the example texts stay and -1 is returned.
        /// </summary>
        public int ResolveContent(System.Func<object, string, List<string>> resolver, object medium)
        {
            if (resolver == null)
                return -1;
            List<string> cells = new List<string>(resolver(medium, PropertyName) ?? new List<string>());
            int rows = Columns > 0 ? (cells.Count + Columns - 1) / Columns : 0;
            while (cells.Count < rows * Columns)
                cells.Add(string.Empty);
            ContentTexts = cells;
            return rows;
        }
    }
}
