/*
 * The password of an encrypted order's media (client side of the server's Password entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("Password")]
    [DataServiceKeyAttribute("PasswordID")]
    public partial class Password : INotifyPropertyChanged
    {
        /// <summary>
        /// PasswordID is the DataServiceKey. OrderID below is a separate number, and nothing here
        /// keeps it in step with OrderIdentifier.
        /// </summary>
        private int _PasswordID;
        public int PasswordID
        {
            get { return _PasswordID; }
            set
            {
                _PasswordID = value;
                OnPropertyChanged("PasswordID");
            }
        }

        private int _OrderID;
        public int OrderID
        {
            get { return _OrderID; }
            set
            {
                _OrderID = value;
                OnPropertyChanged("OrderID");
            }
        }

        private string _OrderIdentifier;
        public string OrderIdentifier
        {
            get { return _OrderIdentifier; }
            set
            {
                _OrderIdentifier = value;
                OnPropertyChanged("OrderIdentifier");
            }
        }

        /// <summary>
        /// PatientName and PatientID are stored exactly as assigned; the setters do no trimming or
        /// format check.
        /// </summary>
        private string _PatientName;
        public string PatientName
        {
            get { return _PatientName; }
            set
            {
                _PatientName = value;
                OnPropertyChanged("PatientName");
            }
        }

        private string _PatientID;
        public string PatientID
        {
            get { return _PatientID; }
            set
            {
                _PatientID = value;
                OnPropertyChanged("PatientID");
            }
        }

        /// <summary>
        /// Not nullable, so an unknown birth date cannot be null; it reads DateTime.MinValue when
        /// it was never set.
        /// </summary>
        private DateTime _DateOfBirth;
        public DateTime DateOfBirth
        {
            get { return _DateOfBirth; }
            set
            {
                _DateOfBirth = value;
                OnPropertyChanged("DateOfBirth");
            }
        }

        /// <summary>
        /// Stored as given. The change event carries only the name ThePassword, and subscribers
        /// read the value back from the property.
        /// </summary>
        private string _ThePassword;
        public string ThePassword
        {
            get { return _ThePassword; }
            set
            {
                _ThePassword = value;
                OnPropertyChanged("ThePassword");
            }
        }

        /// <summary>
        /// Also a plain DateTime, so a creation date that was never set reads DateTime.MinValue.
        /// </summary>
        private DateTime _CreatedDate;
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set
            {
                _CreatedDate = value;
                OnPropertyChanged("CreatedDate");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invoked by every setter after the field is written. The local copy avoids a race with a
        /// handler being removed.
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
