/*
 * The DICOM port on which the server receives the studies of one medium type (client side of the
 * server's PortMapping entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("PortMappings")]
    [DataServiceKeyAttribute("PortMappingId")]
    public partial class PortMapping : INotifyPropertyChanged
    {
        /// <summary>
        /// PortMappingId is the DataServiceKey. As far as this class is concerned, Port below is a
        /// separate value that may repeat across entities.
        /// </summary>
        private int _PortMappingId;
        public int PortMappingId
        {
            get { return _PortMappingId; }
            set
            {
                _PortMappingId = value;
                OnPropertyChanged("PortMappingId");
            }
        }

        /// <summary>
        /// No range check: any int, including zero or values above 65535, is accepted and passed on
        /// to bindings.
        /// </summary>
        private int _Port;
        public int Port
        {
            get { return _Port; }
            set
            {
                _Port = value;
                OnPropertyChanged("Port");
            }
        }

        /// <summary>
        /// Holds a reference only and is null until set; changes inside the MediumType raise no
        /// event on this mapping.
        /// </summary>
        private MediumType _MediumType;
        public MediumType MediumType
        {
            get { return _MediumType; }
            set
            {
                _MediumType = value;
                OnPropertyChanged("MediumType");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied to a local so an unsubscribe between the check and the call
        /// cannot throw.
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
