/*
 * A client (clinic or practice) whose orders the server burns, with its address, its default medium
 * settings and its backup medium settings (client side of the server's Client entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("Clients")]
    [DataServiceKeyAttribute("ClientId")]
    public partial class Client : INotifyPropertyChanged
    {
        /// <summary>
        /// Key named by DataServiceKeyAttribute for the "Clients" set. AETitle.Client points to the
        /// Client entity that has this id.
        /// </summary>
        private int _ClientId;
        public int ClientId
        {
            get { return _ClientId; }
            set
            {
                _ClientId = value;
                // As in AETitle, every setter here raises PropertyChanged on each assignment,
                // whether the value changed or not.
                OnPropertyChanged("ClientId");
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
        /// A culture name held as a plain string. Nothing here parses it, so an unknown or empty
        /// name is stored and passed on unchanged. Inside this class the bare name CultureInfo
        /// means this property, not System.Globalization.CultureInfo.
        /// </summary>
        private string _CultureInfo;
        public string CultureInfo
        {
            get { return _CultureInfo; }
            set
            {
                _CultureInfo = value;
                OnPropertyChanged("CultureInfo");
            }
        }

        /// <summary>
        /// The contact and address fields through ReferringPhysician are free text with no format
        /// check. Each may be null, as is any string field not yet set.
        /// </summary>
        private string _Institute;
        public string Institute
        {
            get { return _Institute; }
            set
            {
                _Institute = value;
                OnPropertyChanged("Institute");
            }
        }

        private string _PhysiciansName;
        public string PhysiciansName
        {
            get { return _PhysiciansName; }
            set
            {
                _PhysiciansName = value;
                OnPropertyChanged("PhysiciansName");
            }
        }

        private string _City;
        public string City
        {
            get { return _City; }
            set
            {
                _City = value;
                OnPropertyChanged("City");
            }
        }

        private string _Address;
        public string Address
        {
            get { return _Address; }
            set
            {
                _Address = value;
                OnPropertyChanged("Address");
            }
        }

        private string _PostalCode;
        public string PostalCode
        {
            get { return _PostalCode; }
            set
            {
                _PostalCode = value;
                OnPropertyChanged("PostalCode");
            }
        }

        private string _Phone;
        public string Phone
        {
            get { return _Phone; }
            set
            {
                _Phone = value;
                OnPropertyChanged("Phone");
            }
        }

        private string _Fax;
        public string Fax
        {
            get { return _Fax; }
            set
            {
                _Fax = value;
                OnPropertyChanged("Fax");
            }
        }

        private string _EMail;
        public string EMail
        {
            get { return _EMail; }
            set
            {
                _EMail = value;
                OnPropertyChanged("EMail");
            }
        }

        private string _UrlWebsite;
        public string UrlWebsite
        {
            get { return _UrlWebsite; }
            set
            {
                _UrlWebsite = value;
                OnPropertyChanged("UrlWebsite");
            }
        }

        private string _TeleRadiology;
        public string TeleRadiology
        {
            get { return _TeleRadiology; }
            set
            {
                _TeleRadiology = value;
                OnPropertyChanged("TeleRadiology");
            }
        }

        private string _ReferringPhysician;
        public string ReferringPhysician
        {
            get { return _ReferringPhysician; }
            set
            {
                _ReferringPhysician = value;
                OnPropertyChanged("ReferringPhysician");
            }
        }

        private bool _IsSuperClient;
        public bool IsSuperClient
        {
            get { return _IsSuperClient; }
            set
            {
                _IsSuperClient = value;
                OnPropertyChanged("IsSuperClient");
            }
        }

        /// <summary>
        /// These are client-wide medium settings. AETitle carries its own PatientMedium and
        /// CollectionMedium versions of priority, encryption, verify and larger medium, and this
        /// class does not decide which of the two applies.
        /// </summary>
        private int _MediumPriority;
        public int MediumPriority
        {
            get { return _MediumPriority; }
            set
            {
                _MediumPriority = value;
                OnPropertyChanged("MediumPriority");
            }
        }

        private bool _IsEncrypted;
        public bool IsEncrypted
        {
            get { return _IsEncrypted; }
            set
            {
                _IsEncrypted = value;
                OnPropertyChanged("IsEncrypted");
            }
        }

        private bool _DoVerify;
        public bool DoVerify
        {
            get { return _DoVerify; }
            set
            {
                _DoVerify = value;
                OnPropertyChanged("DoVerify");
            }
        }

        private bool _UseLargerMedium;
        public bool UseLargerMedium
        {
            get { return _UseLargerMedium; }
            set
            {
                _UseLargerMedium = value;
                OnPropertyChanged("UseLargerMedium");
            }
        }

        private bool _IsBackupMediumEncrypted;
        public bool IsBackupMediumEncrypted
        {
            get { return _IsBackupMediumEncrypted; }
            set
            {
                _IsBackupMediumEncrypted = value;
                OnPropertyChanged("IsBackupMediumEncrypted");
            }
        }

        private bool _DoBackupMediumVerify;
        public bool DoBackupMediumVerify
        {
            get { return _DoBackupMediumVerify; }
            set
            {
                _DoBackupMediumVerify = value;
                OnPropertyChanged("DoBackupMediumVerify");
            }
        }

        /// <summary>
        /// A plain int with no range check; zero and negative values are stored unchanged.
        /// </summary>
        private int _BackupMinFillLevel;
        public int BackupMinFillLevel
        {
            get { return _BackupMinFillLevel; }
            set
            {
                _BackupMinFillLevel = value;
                OnPropertyChanged("BackupMinFillLevel");
            }
        }

        private int _BackupMediumPriority;
        public int BackupMediumPriority
        {
            get { return _BackupMediumPriority; }
            set
            {
                _BackupMediumPriority = value;
                OnPropertyChanged("BackupMediumPriority");
            }
        }

        /// <summary>
        /// Starts as an empty collection with no DataServiceContext and TrackingMode.None, so
        /// AETitles reads non-null until someone assigns null. Adding or removing items records
        /// nothing in any context: links to AE titles must be sent with explicit context calls such
        /// as AddLink. Each Client gets its own instance from this initializer.
        /// </summary>
        private DataServiceCollection<AETitle> _AETitles = new DataServiceCollection<AETitle>(null, TrackingMode.None);
        public DataServiceCollection<AETitle> AETitles
        {
            get { return _AETitles; }
            // Replacing the collection raises PropertyChanged for AETitles, but no link on the
            // service changes; only the reference held here is replaced.
            set
            {
                _AETitles = value;
                OnPropertyChanged("AETitles");
            }
        }

        /// <summary>
        /// These six references stay null after a plain query unless it expands them or the context
        /// loads them, as in AETitle. The unprefixed three pair with MediumPriority, IsEncrypted,
        /// DoVerify and UseLargerMedium; the Backup three pair with the backup settings above.
        /// </summary>
        private MediaSizeType _MediumSizeType;
        public MediaSizeType MediumSizeType
        {
            get { return _MediumSizeType; }
            set
            {
                _MediumSizeType = value;
                OnPropertyChanged("MediumSizeType");
            }
        }

        private CoverFormat _MediumCover;
        public CoverFormat MediumCover
        {
            get { return _MediumCover; }
            set
            {
                _MediumCover = value;
                OnPropertyChanged("MediumCover");
            }
        }

        private PasswordPrintoutLabel _MediumPasswordPrintoutLabel;
        public PasswordPrintoutLabel MediumPasswordPrintoutLabel
        {
            get { return _MediumPasswordPrintoutLabel; }
            set
            {
                _MediumPasswordPrintoutLabel = value;
                OnPropertyChanged("MediumPasswordPrintoutLabel");
            }
        }

        private MediaSizeType _BackupMediumSizeType;
        public MediaSizeType BackupMediumSizeType
        {
            get { return _BackupMediumSizeType; }
            set
            {
                _BackupMediumSizeType = value;
                OnPropertyChanged("BackupMediumSizeType");
            }
        }

        private CoverFormat _BackupMediumCover;
        public CoverFormat BackupMediumCover
        {
            get { return _BackupMediumCover; }
            set
            {
                _BackupMediumCover = value;
                OnPropertyChanged("BackupMediumCover");
            }
        }

        private PasswordPrintoutLabel _BackupMediumPasswordPrintoutLabel;
        public PasswordPrintoutLabel BackupMediumPasswordPrintoutLabel
        {
            get { return _BackupMediumPasswordPrintoutLabel; }
            set
            {
                _BackupMediumPasswordPrintoutLabel = value;
                OnPropertyChanged("BackupMediumPasswordPrintoutLabel");
            }
        }


        /// <summary>
        /// A tracking DataServiceCollection that holds this client listens here and forwards each
        /// change to its context.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Works as in AETitle: the handler is copied to a local before the null check, and each
        /// setter passes the literal property name, which must still match after any rename.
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
