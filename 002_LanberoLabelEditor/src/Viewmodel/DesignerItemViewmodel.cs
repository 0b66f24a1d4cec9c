/*
 * Base view model for every placed label item: it holds position, size, layer order, visibility
 * and editing flags, and raises PropertyChanged from each setter. Each setter returns early when
 * the value is unchanged, so a no-op assignment fires no event. Setters for undoable changes raise
 * DoHistoryPush before they write the field, so a handler that snapshots the items sees the
 * previous state. The position, size, description and selection setters only notify.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using Lanbero.LabelEditor.Code;

namespace Lanbero.LabelEditor.Viewmodel
{
    /// <summary>
    /// The history snapshots and the serializer use the DataContract attribute and the DataMember
    /// on each public property. DataContractSerializer does not run constructors, so the defaults
    /// set below are replaced by the serialized values when an item is read back.
    /// </summary>
    [DataContract]
    public abstract class DesignerItemViewmodel : INotifyPropertyChanged, IHistory
    {
        #region data members

        private Nullable<int> _Id;
        private double _X;
        private double _Y;
        private double _Width;
        private double _Height;
        private double _ActualWidth;
        private double _ActualHeight;
        private int _ZIndex;
        private string _Description;
        private bool _IsVisible;
        private Visibility _Visibility;
        private bool _IsSelected;
        private bool _IsResizable;
        private bool _IsMoveable;
        private bool _IsZIndexChangeable;
        private bool _SyncingVisibility;

        #endregion data members

        public DesignerItemViewmodel()
        {
            // Runs the IsVisible setter, which also assigns Visibility.Visible; that matches the
            // default field value, so the Visibility setter returns at once. No handler can be
            // attached yet, so the history push reaches nobody.
            IsVisible = true;
            Description = "Insert Description...";
            // NaN is the WPF value for automatic size, so a new item sizes to its content until a
            // width and height are set.
            Height = double.NaN;
            Width = double.NaN;
        }

        #region public Data

        [DataMember()]
        public Nullable<int> Id
        {
            get { return _Id; }
            set
            {
                if (value == _Id)
                    return;
                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        [DataMember()]
        public double X
        {
            get { return _X; }
            set
            {
                if (value == _X)
                    return;
                _X = value;
                OnPropertyChanged("X");
            }
        }

        [DataMember()]
        public double Y
        {
            get { return _Y; }
            set
            {
                if (value == _Y)
                    return;
                _Y = value;
                OnPropertyChanged("Y");
            }
        }

        [DataMember()]
        public double Width
        {
            get { return _Width; }
            set
            {
                if (value == _Width)
                    return;
                _Width = value;
                OnPropertyChanged("Width");
            }
        }

        [DataMember()]
        public double Height
        {
            get { return _Height; }
            set
            {
                if (value == _Height)
                    return;
                _Height = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Virtual so a subclass can replace how the rendered width is kept; ActualHeight has no
        /// such hook.
        /// </summary>
        [DataMember()]
        public virtual double ActualWidth
        {
            get { return _ActualWidth; }
            set
            {
                if (value == _ActualWidth)
                    return;
                _ActualWidth = value;
                OnPropertyChanged("ActualWidth");
            }
        }

        [DataMember()]
        public double ActualHeight
        {
            get { return _ActualHeight; }
            set
            {
                if (value == _ActualHeight)
                    return;
                _ActualHeight = value;
                OnPropertyChanged("ActualHeight");
            }
        }

        [DataMember()]
        public int ZIndex
        {
            get { return _ZIndex; }
            set
            {
                if (value == _ZIndex)
                    return;
                // Raised before _ZIndex changes so the recorded snapshot holds the old layer
                // order.
                RaiseDoHistoryPush();

                _ZIndex = value;
                OnPropertyChanged("ZIndex");
            }
        }

        [DataMember()]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (value == _Description)
                    return;
                _Description = value;

                OnPropertyChanged("Description");
            }
        }

        [DataMember()]
        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                if (value == _IsVisible)
                    return;
                // IsVisible and Visibility set each other, and the equality checks stop the
                // exchange after one round. Only the setter that starts a change raises
                // DoHistoryPush.
                if (!_SyncingVisibility)
                    RaiseDoHistoryPush();
 
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
                _SyncingVisibility = true;
                try { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
                finally { _SyncingVisibility = false; }
            }
        }

        [DataMember()]
        public Visibility Visibility
        {
            get { return _Visibility; }
            set
            {
                if (value == _Visibility)
                    return;
                if (!_SyncingVisibility)
                    RaiseDoHistoryPush();

                _Visibility = value;
                OnPropertyChanged("Visibility");
                // Hidden maps to IsVisible false, which sets Visibility back to Collapsed, so
                // assigning Hidden leaves the item Collapsed.
                _SyncingVisibility = true;
                try { IsVisible = (value == Visibility.Visible); }
                finally { _SyncingVisibility = false; }
            }
        }

        [DataMember()]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (value == _IsSelected)
                    return;
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        [DataMember()]
        public bool IsResizable
        {
            get { return _IsResizable; }
            // Only subclasses can change these capability flags; they start out false.
            protected set
            {
                if (value == _IsResizable)
                    return;
                _IsResizable = value;
                OnPropertyChanged("IsResizable");
            }
        }

        [DataMember()]
        public bool IsMoveable
        {
            get { return _IsMoveable; }
            protected set
            {
                if (value == _IsMoveable)
                    return;
                _IsMoveable = value;
                OnPropertyChanged("IsMoveable");
            }
        }

        [DataMember()]
        public bool IsZIndexChangeable
        {
            get { return _IsZIndexChangeable; }
            protected set
            {
                if (value == _IsZIndexChangeable)
                    return;
                _IsZIndexChangeable = value;
                OnPropertyChanged("IsZIndexChangeable");
            }
        }

        #endregion public Data

        #region INotifyPropertyChanged Members

        protected void OnPropertyChanged(string propertyName)
        {
            // Checks for subscribers first because raising an event with none attached would
            // dereference null.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members
        #region IHistory Members

        public event EventHandler<EventArgs> DoHistoryPush;
        /// <summary>
        /// The sender is this item, so a handler can tell which item is about to change.
        /// </summary>
        protected void RaiseDoHistoryPush()
        {
            if (DoHistoryPush != null)
                DoHistoryPush(this, new EventArgs());
        }

        #endregion //IHistory
    }
}
