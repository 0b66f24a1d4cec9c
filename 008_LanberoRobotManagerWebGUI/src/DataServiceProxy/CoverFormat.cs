/*
 * A disc label template of the template folder (client side of the server's CoverFormat entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("CoverFormats")]
    [DataServiceKeyAttribute("CoverFormatId")]
    public partial class CoverFormat : INotifyPropertyChanged
    {
        /// <summary>
        /// Key for the "CoverFormats" set. The cover references on Client and AETitle identify a
        /// cover format by this id.
        /// </summary>
        private int _CoverFormatId;
        public int CoverFormatId
        {
            get { return _CoverFormatId; }
            set
            {
                _CoverFormatId = value;
                OnPropertyChanged("CoverFormatId");
            }
        }

        /// <summary>
        /// Stored as given; nothing here checks that the path exists or is well formed.
        /// </summary>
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


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Same local handler copy as in AETitle; each set notifies listeners even when the value
        /// is unchanged.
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
