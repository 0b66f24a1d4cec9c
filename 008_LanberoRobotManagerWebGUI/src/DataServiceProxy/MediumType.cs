/*
 * The kind of an order's media: patient, collection or backup medium, told by its name (client side
 * of the server's MediumType entity; the server computes IsPatientMedium, IsCollectionMedium and
 * IsBackupMedium from the name and does not send them).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("MediumTypes")]
    [DataServiceKeyAttribute("MediumTypeId")]
    public partial class MediumType : INotifyPropertyChanged
    {
        private int _MediumTypeId;
        public int MediumTypeId
        {
            get { return _MediumTypeId; }
            set
            {
                _MediumTypeId = value;
                OnPropertyChanged("MediumTypeId");
            }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsPatientMedium
        {
            get { return Name.ToLower().Contains("patient"); }
        }

        public bool IsCollectionMedium
        {
            get { return Name.ToLower().Contains("collection"); }
        }

        public bool IsBackupMedium
        {
            get { return Name.ToLower().Contains("backup"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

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
