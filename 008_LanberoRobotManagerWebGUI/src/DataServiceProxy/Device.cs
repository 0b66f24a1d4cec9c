/*
 * A disc robot the server can drive, with its picture and bins (client side of the server's Device
 * entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("Devices")]
    [DataServiceKeyAttribute("DeviceId")]
    public partial class Device : INotifyPropertyChanged
    {
        /// <summary>
        /// DeviceId is the key named by DataServiceKey. The string each setter passes to
        /// OnPropertyChanged must equal the property name, or bindings to that property stop
        /// updating.
        /// </summary>
        private int _DeviceId;
        public int DeviceId
        {
            get { return _DeviceId; }
            set
            {
                _DeviceId = value;
                OnPropertyChanged("DeviceId");
            }
        }

        private string _Type;
        public string Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                OnPropertyChanged("Type");
            }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// The setter keeps the caller's array reference. Writing into the array raises no event,
        /// so assign a new array for bound views to see a new picture.
        /// </summary>
        private byte[] _Image;
        public byte[] Image
        {
            get { return _Image; }
            set
            {
                _Image = value;
                OnPropertyChanged("Image");
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private bool _IsVisible;
        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        private string _Brandtype;
        public string Brandtype
        {
            get { return _Brandtype; }
            set
            {
                _Brandtype = value;
                OnPropertyChanged("Brandtype");
            }
        }

        /// <summary>
        /// CreatedDate may be null. LastModifiedDate below is a plain DateTime, so it holds
        /// DateTime.MinValue until it is set.
        /// </summary>
        private DateTime? _CreatedDate;
        public DateTime? CreatedDate
        {
            get { return _CreatedDate; }
            set
            {
                _CreatedDate = value;
                OnPropertyChanged("CreatedDate");
            }
        }

        private DateTime _LastModifiedDate;
        public DateTime LastModifiedDate
        {
            get { return _LastModifiedDate; }
            set
            {
                _LastModifiedDate = value;
                OnPropertyChanged("LastModifiedDate");
            }
        }

        /// <summary>
        /// The collection starts empty, with no DataServiceContext and TrackingMode.None, so adding
        /// or removing bins here is not tracked or sent by a context's SaveChanges. Assigning
        /// DeviceBins replaces the whole instance and notifies bindings.
        /// </summary>
        private DataServiceCollection<DeviceBin> _DeviceBins = new DataServiceCollection<DeviceBin>(null, TrackingMode.None);
        public DataServiceCollection<DeviceBin> DeviceBins
        {
            get { return _DeviceBins; }
            set
            {
                // Only the reference is stored; nothing here sets each bin's Device back to this
                // device, so the two ends are kept in step separately.
                _DeviceBins = value;
                OnPropertyChanged("DeviceBins");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each setter calls this after storing the field, so handlers read the new value. Handlers
        /// run synchronously on the thread that called the setter.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
