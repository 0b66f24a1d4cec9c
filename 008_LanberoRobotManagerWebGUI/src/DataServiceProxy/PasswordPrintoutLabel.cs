/*
 * A password sheet template of the template folder (client side of the server's
 * PasswordPrintoutLabel entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("PasswordPrintoutLabels")]
    [DataServiceKeyAttribute("PasswordPrintoutLabelId")]
    public partial class PasswordPrintoutLabel : INotifyPropertyChanged
    {
        /// <summary>
        /// PasswordPrintoutLabelId is the DataServiceKey. The entity set and key strings above must
        /// match the service's names for this type.
        /// </summary>
        private int _PasswordPrintoutLabelId;
        public int PasswordPrintoutLabelId
        {
            get { return _PasswordPrintoutLabelId; }
            set
            {
                _PasswordPrintoutLabelId = value;
                OnPropertyChanged("PasswordPrintoutLabelId");
            }
        }

        /// <summary>
        /// Stored as given; this class does not check that the template file exists.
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

        /// <summary>
        /// Created empty, with no context and TrackingMode.None, so clients added here are not
        /// tracked or saved by a context.
        /// </summary>
        private DataServiceCollection<Client> _Clients = new DataServiceCollection<Client>(null, TrackingMode.None);
        public DataServiceCollection<Client> Clients
        {
            get { return _Clients; }
            // Replacing the collection notifies bindings; nothing here sets a back reference on
            // the clients it holds.
            set
            {
                _Clients = value;
                OnPropertyChanged("Clients");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs after every store. Copying PropertyChanged to a local avoids a race with
        /// unsubscription.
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
