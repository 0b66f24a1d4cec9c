/*
 * Table label item whose contents come from a PropertyTableItem: it keeps the row count, grid
 * lines and colour strings. It keeps that item's ContentTexts at least Rows times Columns long by
 * copying the first row. Each undoable setter raises DoHistoryPush before writing its field, so a
 * snapshot taken by the handler holds the old value. Changes inside the assigned PropertyTableItem
 * are forwarded as a PropertyType change, and Dispose detaches that forwarding.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Lanbero.LabelEditor.Viewmodel
{
    [DataContract]
    public class DynamicTableViewmodel : BasicTextLabelViewmodel, IDisposable
    {
        #region data members
        private PropertyTableItem _PropertyType;

        private int _Rows;

        private string _TitleTextColor;

        private bool _ShowGridLines;

        private string _FrameColor;

        private string _TitleBackgroundColor;

        private string _FirstBackgroundColor;

        private string _SecondBackgroundColor;

        #endregion data members

        #region constructor

        public DynamicTableViewmodel()
            : base()
        {
            // PropertyType is still null here, so FillRows leaves the texts alone.
            Rows = 2;
        }

        #endregion //constructor

        public DynamicTableViewmodel(PropertyTableItem thisType) : base()
        {
            // _Rows is still 0 at this point, so FillRows needs no rows; the Rows assignment below
            // does the filling.
            PropertyType = thisType;
            Rows = 2;
            // The PropertyType setter attaches the handler, and Dispose detaches it from the
            // current PropertyType.
        }

        private void PropertyTypeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change of the table item, such as IsUsed or ColumnDefinitions, is
            // reported as a PropertyType change so bindings to the whole item refresh.
            OnPropertyChanged("PropertyType");
        }

        /// <summary>
        /// Adds row, if number of columns is smaller than the rows*columns
        /// if the count is greater before, no rows are added
        /// </summary>
        private void FillRows()
        {
            // Nothing happens when there are already Rows*Columns texts or more, and surplus texts
            // are kept.
            if (PropertyType != null && PropertyType.ContentTexts.Count() < (this.Rows * PropertyType.Columns))
            {
                for (int i = 0; i < this.Rows; i++)
                {
                    for (int j = 0; j < PropertyType.Columns; j++ )
                    {
                        // Texts already present are kept; missing slots are filled from the first
                        // row. Example: Columns 3, Rows 2, texts [a,b,c].
                        // Indices 0 to 2 are kept, then 3 to 5 are added as a, b, c,
                        // giving [a,b,c,a,b,c].
                        if (PropertyType.Columns * i + j < PropertyType.ContentTexts.Count())
                        {
                            continue;
                        }
                        else
                        {
                            // Index Columns*i+j equals the current count here, so Add puts the
                            // text in exactly that slot.
                            PropertyType.ContentTexts.Add(PropertyType.ContentTexts[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets outside code raise PropertyChanged under any name, for changes the setters here do
        /// not report.
        /// </summary>
        public void RepaintOnChange(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        #region public Data

        [DataMember()]
        public PropertyTableItem PropertyType
        {
            get { return _PropertyType; }
            set
            {
                if (value == _PropertyType)
                    return;
                RaiseDoHistoryPush();

                if (_PropertyType != null)
                    _PropertyType.PropertyChanged -= PropertyTypeChanged;
                _PropertyType = value;
                if (_PropertyType != null)
                    _PropertyType.PropertyChanged += PropertyTypeChanged;
                // FillRows runs before the notification so listeners see a filled text list.
                FillRows();
                OnPropertyChanged("PropertyType");
            }
        }

        [DataMember()]
        public int Rows
        {
            get { return _Rows; }
            set
            {
                if (value == _Rows)
                    return;
                // The push comes before the new row count and before FillRows adds texts, so the
                // snapshot holds the old rows.
                RaiseDoHistoryPush();
                _Rows = value;
                FillRows();
                OnPropertyChanged("Rows");
            }
        }

        [DataMember()]
        public bool ShowGridLines
        {
            get { return _ShowGridLines; }
            set
            {
                if (value == _ShowGridLines)
                    return;
                RaiseDoHistoryPush();

                _ShowGridLines = value;
                OnPropertyChanged("ShowGridLines");
            }
        }

        [DataMember()]
        public string TitleTextColor
        {
            get { return _TitleTextColor; }
            set
            {
                if (value == _TitleTextColor)
                    return;
                RaiseDoHistoryPush();

                _TitleTextColor = value;
                OnPropertyChanged("TitleTextColor");
            }
        }

        [DataMember()]
        public string TitleBackgroundColor
        {
            get { return _TitleBackgroundColor; }
            set
            {
                if (value == _TitleBackgroundColor)
                    return;
                RaiseDoHistoryPush();

                _TitleBackgroundColor = value;
                OnPropertyChanged("TitleBackgroundColor");
            }
        }

        [DataMember()]
        public string FirstBackgroundColor 
        {
            get { return _FirstBackgroundColor; }
            set
            {
                if (value == _FirstBackgroundColor)
                    return;
                RaiseDoHistoryPush();

                _FirstBackgroundColor = value;
                OnPropertyChanged("FirstBackgroundColor");
            }
        }

        [DataMember()]
        public string SecondBackgroundColor
        {
            get { return _SecondBackgroundColor; }
            set
            {
                if (value == _SecondBackgroundColor)
                    return;
                RaiseDoHistoryPush();

                _SecondBackgroundColor = value;
                OnPropertyChanged("SecondBackgroundColor");
            }
        }

        [DataMember()]
        public string FrameColor
        {
            get { return _FrameColor;  }
            set
            {
                if (value == _FrameColor)
                    return;
                RaiseDoHistoryPush();

                _FrameColor = value;
                OnPropertyChanged("FrameColor");
            }
        }
        #endregion public data

        #region IDisposable Members

        ~DynamicTableViewmodel()
        {
            Dispose(false); // finalizer calls Dispose(false)
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;  // to detect redundant calls

        /// <summary>
        /// The disposed flag makes repeated calls a no-op, and both the explicit and finalizer
        /// paths detach the PropertyType handler.
        /// </summary>
        private void Dispose(bool calledExplicitly)
        {
            if (!disposed)
            {
                if (PropertyType != null)
                    PropertyType.PropertyChanged -= PropertyTypeChanged;
                disposed = true;
            }
        }

        #endregion
    }
}
