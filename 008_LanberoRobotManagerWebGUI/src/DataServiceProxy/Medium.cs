/*
 * One disc of an order: its content folder and label file (client side of the server's Medium
 * entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("Mediums")]
    [DataServiceKeyAttribute("MediumId")]
    public partial class Medium : INotifyPropertyChanged
    {
        /// <summary>
        /// MediumId is the DataServiceKey. Each setter stores the value first and then raises
        /// PropertyChanged with the matching property name.
        /// </summary>
        private int _MediumId;
        public int MediumId
        {
            get { return _MediumId; }
            set
            {
                _MediumId = value;
                OnPropertyChanged("MediumId");
            }
        }

        /// <summary>
        /// VolumeId is a free string; no length or character rule is applied here.
        /// </summary>
        private string _VolumeId;
        public string VolumeId
        {
            get { return _VolumeId; }
            set
            {
                _VolumeId = value;
                OnPropertyChanged("VolumeId");
            }
        }

        /// <summary>
        /// Both paths are stored as given, with no check that the file or folder exists or that the
        /// string is not null.
        /// </summary>
        private string _MediumImagePath;
        public string MediumImagePath
        {
            get { return _MediumImagePath; }
            set
            {
                _MediumImagePath = value;
                OnPropertyChanged("MediumImagePath");
            }
        }

        private string _LabelFilePath;
        public string LabelFilePath
        {
            get { return _LabelFilePath; }
            set
            {
                _LabelFilePath = value;
                OnPropertyChanged("LabelFilePath");
            }
        }

        /// <summary>
        /// A non-nullable DateTime, so an entity whose date was never set reads DateTime.MinValue
        /// rather than null.
        /// </summary>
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


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run synchronously on the thread that called the setter. The local copy keeps a
        /// concurrent unsubscribe from leaving a null delegate to invoke.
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
