/*
 * A DICOM AE title that sends studies to the server, with its client and its patient and collection
 * medium settings (client side of the server's AETitle entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("AETitles")]
    [DataServiceKeyAttribute("AETitleId")]
    public partial class AETitle : INotifyPropertyChanged
    {
        /// <summary>
        /// Key named by DataServiceKeyAttribute: the data service client builds this entity's
        /// identity in the "AETitles" set from it, so objects with equal ids stand for the same
        /// entity. An AE title not yet read from the service holds the default 0.
        /// </summary>
        private int _AETitleId;
        public int AETitleId
        {
            get { return _AETitleId; }
            // Like every setter in this class, it stores the value and raises PropertyChanged
            // without an equality check. Assigning the same value again still notifies every
            // listener, including a tracking DataServiceCollection.
            set
            {
                _AETitleId = value;
                OnPropertyChanged("AETitleId");
            }
        }

        /// <summary>
        /// The AE title string itself, stored as given: null, empty or overlong text is not checked
        /// here and is passed on unchanged to whatever saves it.
        /// </summary>
        private string _AETitleText;
        public string AETitleText
        {
            get { return _AETitleText; }
            set
            {
                _AETitleText = value;
                OnPropertyChanged("AETitleText");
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
        /// The timeouts are whole seconds held as plain ints. Zero and negative values are stored
        /// unchanged, and nothing in this class gives them a meaning.
        /// </summary>
        private int _PatientMediumTimeoutSecs;
        public int PatientMediumTimeoutSecs
        {
            get { return _PatientMediumTimeoutSecs; }
            set
            {
                _PatientMediumTimeoutSecs = value;
                OnPropertyChanged("PatientMediumTimeoutSecs");
            }
        }

        private int _CollectionMediumTimeoutSecs;
        public int CollectionMediumTimeoutSecs
        {
            get { return _CollectionMediumTimeoutSecs; }
            set
            {
                _CollectionMediumTimeoutSecs = value;
                OnPropertyChanged("CollectionMediumTimeoutSecs");
            }
        }

        /// <summary>
        /// This is the only backup medium setting on an AE title. The other backup settings (size,
        /// cover, label, encryption, verify, priority, fill level) exist only on Client.
        /// </summary>
        private int _BackupMediumSeriesTimeoutSecs;
        public int BackupMediumSeriesTimeoutSecs
        {
            get { return _BackupMediumSeriesTimeoutSecs; }
            set
            {
                _BackupMediumSeriesTimeoutSecs = value;
                OnPropertyChanged("BackupMediumSeriesTimeoutSecs");
            }
        }

        /// <summary>
        /// The PatientMedium settings are mirrored one for one by the CollectionMedium ones. Each
        /// property name must equal the server entity's property name, since the data service
        /// client maps payload values to properties by name.
        /// </summary>
        private int _PatientMediumPriority;
        public int PatientMediumPriority
        {
            get { return _PatientMediumPriority; }
            set
            {
                _PatientMediumPriority = value;
                OnPropertyChanged("PatientMediumPriority");
            }
        }

        /// <summary>
        /// Until set or filled from the service, the ints here read 0, the bools false and the
        /// entity references null.
        /// </summary>
        private bool _IsPatientMediumEncrypted;
        public bool IsPatientMediumEncrypted
        {
            get { return _IsPatientMediumEncrypted; }
            set
            {
                _IsPatientMediumEncrypted = value;
                OnPropertyChanged("IsPatientMediumEncrypted");
            }
        }

        private bool _DoPatientMediumVerify;
        public bool DoPatientMediumVerify
        {
            get { return _DoPatientMediumVerify; }
            set
            {
                _DoPatientMediumVerify = value;
                OnPropertyChanged("DoPatientMediumVerify");
            }
        }

        private bool _PatientMediumUseLarger;
        public bool PatientMediumUseLarger
        {
            get { return _PatientMediumUseLarger; }
            set
            {
                _PatientMediumUseLarger = value;
                OnPropertyChanged("PatientMediumUseLarger");
            }
        }

        private int _CollectionMediumPriority;
        public int CollectionMediumPriority
        {
            get { return _CollectionMediumPriority; }
            set
            {
                _CollectionMediumPriority = value;
                OnPropertyChanged("CollectionMediumPriority");
            }
        }

        private bool _IsCollectionMediumEncrypted;
        public bool IsCollectionMediumEncrypted
        {
            get { return _IsCollectionMediumEncrypted; }
            set
            {
                _IsCollectionMediumEncrypted = value;
                OnPropertyChanged("IsCollectionMediumEncrypted");
            }
        }

        private bool _DoCollectionMediumVerify;
        public bool DoCollectionMediumVerify
        {
            get { return _DoCollectionMediumVerify; }
            set
            {
                _DoCollectionMediumVerify = value;
                OnPropertyChanged("DoCollectionMediumVerify");
            }
        }

        private bool _CollectionMediumUseLarger;
        public bool CollectionMediumUseLarger
        {
            get { return _CollectionMediumUseLarger; }
            set
            {
                _CollectionMediumUseLarger = value;
                OnPropertyChanged("CollectionMediumUseLarger");
            }
        }

        /// <summary>
        /// The owning client. As a navigation property it is not filled by a plain query: it stays
        /// null unless the query expands it or the context loads it. Assigning it changes the link
        /// on the service only when a tracking DataServiceCollection turns the PropertyChanged into
        /// a SetLink call, or when the caller calls SetLink.
        /// </summary>
        private Client _Client;
        public Client Client
        {
            get { return _Client; }
            set
            {
                _Client = value;
                OnPropertyChanged("Client");
            }
        }

        /// <summary>
        /// The CoverFormat, MediaSizeType and PasswordPrintoutLabel references follow the same
        /// null-until-loaded rule as Client, for the patient group here and the collection group
        /// below.
        /// </summary>
        private CoverFormat _PatientMediumCover;
        public CoverFormat PatientMediumCover
        {
            get { return _PatientMediumCover; }
            set
            {
                _PatientMediumCover = value;
                OnPropertyChanged("PatientMediumCover");
            }
        }

        private MediaSizeType _PatientMediumSizeType;
        public MediaSizeType PatientMediumSizeType
        {
            get { return _PatientMediumSizeType; }
            set
            {
                _PatientMediumSizeType = value;
                OnPropertyChanged("PatientMediumSizeType");
            }
        }

        private PasswordPrintoutLabel _PatientMediumPasswordPrintoutLabel;
        public PasswordPrintoutLabel PatientMediumPasswordPrintoutLabel
        {
            get { return _PatientMediumPasswordPrintoutLabel; }
            set
            {
                _PatientMediumPasswordPrintoutLabel = value;
                OnPropertyChanged("PatientMediumPasswordPrintoutLabel");
            }
        }

        private CoverFormat _CollectionMediumCover;
        public CoverFormat CollectionMediumCover
        {
            get { return _CollectionMediumCover; }
            set
            {
                _CollectionMediumCover = value;
                OnPropertyChanged("CollectionMediumCover");
            }
        }

        private MediaSizeType _CollectionMediumSizeType;
        public MediaSizeType CollectionMediumSizeType
        {
            get { return _CollectionMediumSizeType; }
            set
            {
                _CollectionMediumSizeType = value;
                OnPropertyChanged("CollectionMediumSizeType");
            }
        }

        private PasswordPrintoutLabel _CollectionMediumPasswordPrintoutLabel;
        public PasswordPrintoutLabel CollectionMediumPasswordPrintoutLabel
        {
            get { return _CollectionMediumPasswordPrintoutLabel; }
            set
            {
                _CollectionMediumPasswordPrintoutLabel = value;
                OnPropertyChanged("CollectionMediumPasswordPrintoutLabel");
            }
        }


        /// <summary>
        /// Any listener may subscribe. A DataServiceCollection with tracking on subscribes to this
        /// event and reports each change to its DataServiceContext.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local before the null check, so a listener removed on another
        /// thread between the check and the call cannot leave a null delegate to invoke. The string
        /// must equal the property's name exactly; after a rename, a stale string makes listeners
        /// refresh the wrong property or none.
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
