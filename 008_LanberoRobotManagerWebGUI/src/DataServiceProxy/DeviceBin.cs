/*
 * A bin of a disc robot and the blank media loaded in it (client side of the server's DeviceBin
 * entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("DeviceBins")]
    [DataServiceKeyAttribute("DeviceBinId")]
    public partial class DeviceBin : INotifyPropertyChanged
    {
        /// <summary>
        /// DeviceBinId is the key named by DataServiceKey. EntitySetAttribute and
        /// DataServiceKeyAttribute match the service by name, so both strings must agree with it.
        /// </summary>
        private int _DeviceBinId;
        public int DeviceBinId
        {
            get { return _DeviceBinId; }
            set
            {
                _DeviceBinId = value;
                OnPropertyChanged("DeviceBinId");
            }
        }

        private int _BinNumber;
        public int BinNumber
        {
            get { return _BinNumber; }
            set
            {
                _BinNumber = value;
                OnPropertyChanged("BinNumber");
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
        /// IsInput and IsOutput below are independent flags; nothing in this class stops both, or
        /// neither, from being true.
        /// </summary>
        private bool _IsInput;
        public bool IsInput
        {
            get { return _IsInput; }
            set
            {
                _IsInput = value;
                OnPropertyChanged("IsInput");
            }
        }

        private bool _IsOutput;
        public bool IsOutput
        {
            get { return _IsOutput; }
            set
            {
                _IsOutput = value;
                OnPropertyChanged("IsOutput");
            }
        }

        /// <summary>
        /// This is a third flag, kept apart from IsOutput; this class does not derive one from the
        /// other.
        /// </summary>
        private bool _IsCurrentRoleOutput;
        public bool IsCurrentRoleOutput
        {
            get { return _IsCurrentRoleOutput; }
            set
            {
                _IsCurrentRoleOutput = value;
                OnPropertyChanged("IsCurrentRoleOutput");
            }
        }

        /// <summary>
        /// Reference to a Device, null until it is assigned. Setting it does not add this bin to
        /// that device's DeviceBins collection.
        /// </summary>
        private Device _Device;
        public Device Device
        {
            get { return _Device; }
            set
            {
                _Device = value;
                OnPropertyChanged("Device");
            }
        }

        /// <summary>
        /// Null until it is assigned. Like Device, it only holds the reference, so a change inside
        /// the referenced MediaSizeType raises no event on this bin.
        /// </summary>
        private MediaSizeType _LoadedMediaSizeType;
        public MediaSizeType LoadedMediaSizeType
        {
            get { return _LoadedMediaSizeType; }
            set
            {
                _LoadedMediaSizeType = value;
                OnPropertyChanged("LoadedMediaSizeType");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after each store with no equality check, so setting the same value twice notifies
        /// twice; the local copy guards against a concurrent unsubscribe.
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
