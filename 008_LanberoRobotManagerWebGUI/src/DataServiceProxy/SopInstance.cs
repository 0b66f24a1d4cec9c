/*
 * A received DICOM image of an order (client side of the server's SopInstance entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("SopInstances")]
    [DataServiceKeyAttribute("SopInstanceId")]
    public partial class SopInstance : INotifyPropertyChanged
    {
        /// <summary>
        /// Only the key is mapped here. The setter still raises PropertyChanged on every
        /// assignment, with the string matching the property name.
        /// </summary>
        private int _SopInstanceId;
        public int SopInstanceId
        {
            get { return _SopInstanceId; }
            set
            {
                _SopInstanceId = value;
                OnPropertyChanged("SopInstanceId");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate first, so a handler removed between the null test and the call
        /// cannot throw NullReferenceException.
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
