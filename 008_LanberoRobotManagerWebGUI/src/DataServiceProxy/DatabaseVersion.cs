/*
 * The version of the server's database (client side of the server's DatabaseVersion entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("DatabaseVersion")]
    [DataServiceKeyAttribute("Version")]
    public partial class DatabaseVersion : INotifyPropertyChanged
    {
        /// <summary>
        /// Version is the key named by DataServiceKey, and the setter raises PropertyChanged on
        /// every assignment, even when the new value equals the old one.
        /// </summary>
        private string _Version;
        public string Version
        {
            get { return _Version; }
            set
            {
                _Version = value;
                OnPropertyChanged("Version");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
