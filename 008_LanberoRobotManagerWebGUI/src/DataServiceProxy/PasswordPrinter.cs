/*
 * A printer of the server's machine; the selected one prints password sheets (client side of the
 * server's PasswordPrinter entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("PasswordPrinter")]
    [DataServiceKeyAttribute("PasswordPrinterId")]
    public partial class PasswordPrinter : INotifyPropertyChanged
    {
        /// <summary>
        /// PasswordPrinterId is the DataServiceKey. Each setter raises PropertyChanged even when
        /// the value is unchanged.
        /// </summary>
        private int _PasswordPrinterId;
        public int PasswordPrinterId
        {
            get { return _PasswordPrinterId; }
            set
            {
                _PasswordPrinterId = value;
                OnPropertyChanged("PasswordPrinterId");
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

        /// <summary>
        /// Only this object's flag changes. Nothing here clears IsSelected on other printers, so
        /// callers that want a single selected printer must clear the rest.
        /// </summary>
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


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied to a local so that a handler removed between the null check and
        /// the call cannot cause a NullReferenceException.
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
