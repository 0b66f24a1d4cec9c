/*
 * Defines Client, an Entity Framework entity whose scalar columns and relationships are tracked by
 * the ObjectContext change tracker. Every scalar setter runs the same steps in order: it returns
 * early when the value is unchanged, calls the partial Changing hook, reports the coming change,
 * stores the value through SetValidValue, reports the finished change, and then calls the partial
 * Changed hook. The OnPropertyChanged override taps into that sequence, so any scalar change other
 * than LastModifiedDate itself stamps LastModifiedDate with the local time. Navigation properties
 * keep no fields of their own and reach the related objects through the RelationshipManager.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lanbero.RobotManager.Server.Entities {
    /// <summary>
    /// There are no comments for Client in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="RobotManagerDataModel", Name="Client")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Client : EntityObject, ISupportsNullableLastModifiedDate
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Client object.
        /// </summary>
        /// <param name="clientId">Initial value of the ClientId property.</param>
        /// <param name="institute">Initial value of the Institute property.</param>
        /// <param name="physiciansName">Initial value of the PhysiciansName property.</param>
        /// <param name="city">Initial value of the City property.</param>
        /// <param name="address">Initial value of the Address property.</param>
        /// <param name="phone">Initial value of the Phone property.</param>
        /// <param name="fax">Initial value of the Fax property.</param>
        /// <param name="teleRadiology">Initial value of the TeleRadiology property.</param>
        /// <param name="referringPhysician">Initial value of the ReferringPhysician property.</param>
        /// <param name="isSuperClient">Initial value of the IsSuperClient property.</param>
        /// <param name="backupMinFillLevel">Initial value of the BackupMinFillLevel property.</param>
        /// <param name="isBackupMediumEncrypted">Initial value of the IsBackupMediumEncrypted property.</param>
        /// <param name="doBackupMediumVerify">Initial value of the DoBackupMediumVerify property.</param>
        /// <param name="timeoutInSecs">Initial value of the TimeoutInSecs property.</param>
        /// <param name="doVerify">Initial value of the DoVerify property.</param>
        /// <param name="useLargerMedium">Initial value of the UseLargerMedium property.</param>
        /// <param name="isEncrypted">Initial value of the IsEncrypted property.</param>
        /// <param name="mediumPriority">Initial value of the MediumPriority property.</param>
        public static Client CreateClient(global::System.Int32 clientId, global::System.String institute, global::System.String physiciansName, global::System.String city, global::System.String address, global::System.String phone, global::System.String fax, global::System.String teleRadiology, global::System.String referringPhysician, global::System.Boolean isSuperClient, global::System.Int32 backupMinFillLevel, global::System.Boolean isBackupMediumEncrypted, global::System.Boolean doBackupMediumVerify, global::System.Int32 timeoutInSecs, global::System.Boolean doVerify, global::System.Boolean useLargerMedium, global::System.Boolean isEncrypted, global::System.Int32 mediumPriority)
        {
            // The constructor runs first, so each assignment below is compared against the
            // constructor defaults. An argument equal to its default changes nothing; for example,
            // isSuperClient = false leaves the flag untouched and raises no change.
            Client client = new Client();
            // Name, CultureInfo, BackupMediumPriority, EMail, PostalCode, UrlWebsite and the two
            // dates are not parameters. They keep the values set by the constructor or the field
            // initializers.
            client.ClientId = clientId;
            // Institute and the other non-nullable strings start as empty strings, so a null
            // argument differs from the default, reaches SetValidValue and is rejected there with
            // an exception.
            client.Institute = institute;
            client.PhysiciansName = physiciansName;
            client.City = city;
            client.Address = address;
            client.Phone = phone;
            client.Fax = fax;
            client.TeleRadiology = teleRadiology;
            client.ReferringPhysician = referringPhysician;
            // The four flags and the three integers are value types and pass SetValidValue
            // unchanged; any int, including zero or a negative number, is stored as given.
            client.IsSuperClient = isSuperClient;
            client.BackupMinFillLevel = backupMinFillLevel;
            client.IsBackupMediumEncrypted = isBackupMediumEncrypted;
            client.DoBackupMediumVerify = doBackupMediumVerify;
            // The only rule applied here is the equality check; a timeout of 0 or -1 is accepted
            // like any other number.
            client.TimeoutInSecs = timeoutInSecs;
            client.DoVerify = doVerify;
            client.UseLargerMedium = useLargerMedium;
            client.IsEncrypted = isEncrypted;
            // MediumPriority must be given here, while BackupMediumPriority is not a parameter and
            // keeps its field default of 2.
            client.MediumPriority = mediumPriority;
            // Each assignment that really changed a value also refreshed LastModifiedDate. The
            // returned object's LastModifiedDate therefore comes from the last effective
            // assignment, not from the constructor.
            return client;
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Defaults are set through the public setters rather than the fields, so each assignment
        /// goes through change reporting and through the OnPropertyChanged override.
        /// </summary>
        public Client()
        {
            // CreatedDate and LastModifiedDate each read DateTime.Now separately, so they can
            // differ by a few ticks. Both hold local time, not UTC.
            CreatedDate = DateTime.Now;
            // This stamp does not survive the constructor. Each later line turns a null or
            // initializer value into an empty string, and OnPropertyChanged then overwrites
            // LastModifiedDate with a newer DateTime.Now.
            LastModifiedDate = DateTime.Now;
            // Starting empty rather than null means a newly constructed Client holds no null in
            // its non-nullable string columns.
            Address = String.Empty;
            City = String.Empty;
            CultureInfo = String.Empty;
            Fax = String.Empty;
            Institute = String.Empty;
            // Name and CultureInfo have non-empty field initializers, but these assignments
            // replace them, so a constructed Client starts with both as empty strings.
            Name = String.Empty;
            Phone = String.Empty;
            PhysiciansName = String.Empty;
            TeleRadiology = String.Empty;
            ReferringPhysician = String.Empty;
            // EMail, PostalCode and UrlWebsite allow null in the mapping but still start as empty
            // strings here, so they hold null only after null is assigned to them.
            EMail = String.Empty;
            PostalCode = String.Empty;
            UrlWebsite = String.Empty;
        }

        #endregion
        #region Primitive Properties
        /// <summary>
        /// There are no comments for Property ClientId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 ClientId
        {
            // The getter returns the stored key value with no lookup; it is 0 until a value is
            // assigned.
            get
            {
                return _ClientId;
            }
            // Every scalar setter in this class has this shape, and only the property name, the
            // field and the SetValidValue overload change from one to the next.
            set
            {
                // Assigning the current value skips every step below. No hook runs, the tracker
                // sees no change, and LastModifiedDate is not refreshed.
                if (_ClientId != value)
                {
                    // The Changing hook runs before the tracker is told, while the field still
                    // holds the old value, so an implementation can inspect or reject the new
                    // value first.
                    OnClientIdChanging(value);
                    // ReportPropertyChanging must come before the field write, so the tracker can
                    // capture the original value for this property.
                    ReportPropertyChanging("ClientId");
                    // For an Int32, SetValidValue returns its argument unchanged; it is used here
                    // only to keep the same shape as the other setters.
                    _ClientId = StructuralObject.SetValidValue(value);
                    // ReportPropertyChanged marks the property as modified and leads into
                    // OnPropertyChanged below, which is where LastModifiedDate gets stamped.
                    ReportPropertyChanged("ClientId");
                    // The Changed hook runs last, after the field has been written and reported,
                    // so it sees the new value.
                    OnClientIdChanged();
                }
            }
        }
        /// <summary>
        /// The entity key field; EntityKeyProperty = true on the property maps it as the key of
        /// Client.
        /// </summary>
        private global::System.Int32 _ClientId;
        /// <summary>
        /// These partial hooks have no body in this part of the class. If no other part implements
        /// them, calls to them do nothing.
        /// </summary>
        partial void OnClientIdChanging(global::System.Int32 value);
        partial void OnClientIdChanged();
    
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // String != compares by content, ordinal and case-sensitive, so "abc" to "ABC"
                // counts as a change while a new string with identical characters does not.
                if (_Name != value)
                {
                    OnNameChanging(value);
                    ReportPropertyChanging("Name");
                    // The false argument marks the column as non-nullable: assigning null throws
                    // here. By then the Changing hook and ReportPropertyChanging have already run,
                    // but the field keeps its old value.
                    _Name = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Name");
                    OnNameChanged();
                }
            }
        }
        /// <summary>
        /// This initializer only lasts until the constructor assigns String.Empty. ToString reads
        /// this field through Name.
        /// </summary>
        private global::System.String _Name = "'";
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
    
        /// <summary>
        /// There are no comments for Property CultureInfo in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String CultureInfo
        {
            get
            {
                return _CultureInfo;
            }
            set
            {
                if (_CultureInfo != value)
                {
                    OnCultureInfoChanging(value);
                    ReportPropertyChanging("CultureInfo");
                    // As with Name, null is rejected. The field initializer below is replaced by
                    // String.Empty in the constructor.
                    _CultureInfo = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("CultureInfo");
                    OnCultureInfoChanged();
                }
            }
        }
        /// <summary>
        /// Replaced by String.Empty when the public constructor runs.
        /// </summary>
        private global::System.String _CultureInfo = "''";
        partial void OnCultureInfoChanging(global::System.String value);
        partial void OnCultureInfoChanged();
    
        /// <summary>
        /// There are no comments for Property Institute in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String Institute
        {
            get
            {
                return _Institute;
            }
            set
            {
                if (_Institute != value)
                {
                    OnInstituteChanging(value);
                    ReportPropertyChanging("Institute");
                    // Institute is also set by CreateClient; null is rejected here, and any
                    // non-null string, even empty, is accepted.
                    _Institute = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Institute");
                    OnInstituteChanged();
                }
            }
        }
        /// <summary>
        /// Starts null until the constructor assigns String.Empty; the same holds for the other
        /// string fields without initializers below.
        /// </summary>
        private global::System.String _Institute;
        partial void OnInstituteChanging(global::System.String value);
        partial void OnInstituteChanged();
    
        /// <summary>
        /// There are no comments for Property PhysiciansName in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String PhysiciansName
        {
            get
            {
                return _PhysiciansName;
            }
            set
            {
                if (_PhysiciansName != value)
                {
                    OnPhysiciansNameChanging(value);
                    ReportPropertyChanging("PhysiciansName");
                    // Non-nullable like Institute, so null throws and an empty string is allowed.
                    _PhysiciansName = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("PhysiciansName");
                    OnPhysiciansNameChanged();
                }
            }
        }
        private global::System.String _PhysiciansName;
        partial void OnPhysiciansNameChanging(global::System.String value);
        partial void OnPhysiciansNameChanged();
    
        /// <summary>
        /// There are no comments for Property City in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String City
        {
            get
            {
                return _City;
            }
            set
            {
                if (_City != value)
                {
                    OnCityChanging(value);
                    ReportPropertyChanging("City");
                    // Non-nullable; the constructor and CreateClient both assign it, and the
                    // second assignment only counts when its value differs from the empty default.
                    _City = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("City");
                    OnCityChanged();
                }
            }
        }
        private global::System.String _City;
        partial void OnCityChanging(global::System.String value);
        partial void OnCityChanged();
    
        /// <summary>
        /// There are no comments for Property Address in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String Address
        {
            get
            {
                return _Address;
            }
            set
            {
                if (_Address != value)
                {
                    OnAddressChanging(value);
                    ReportPropertyChanging("Address");
                    // Non-nullable; the empty string set by the constructor is a valid stored
                    // value.
                    _Address = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Address");
                    OnAddressChanged();
                }
            }
        }
        private global::System.String _Address;
        partial void OnAddressChanging(global::System.String value);
        partial void OnAddressChanged();
    
        /// <summary>
        /// There are no comments for Property Phone in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                if (_Phone != value)
                {
                    OnPhoneChanging(value);
                    ReportPropertyChanging("Phone");
                    // Stored exactly as given; no format is checked.
                    _Phone = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Phone");
                    OnPhoneChanged();
                }
            }
        }
        private global::System.String _Phone;
        partial void OnPhoneChanging(global::System.String value);
        partial void OnPhoneChanged();
    
        /// <summary>
        /// There are no comments for Property Fax in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String Fax
        {
            get
            {
                return _Fax;
            }
            set
            {
                if (_Fax != value)
                {
                    OnFaxChanging(value);
                    ReportPropertyChanging("Fax");
                    // Stored exactly as given; no format is checked.
                    _Fax = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Fax");
                    OnFaxChanged();
                }
            }
        }
        private global::System.String _Fax;
        partial void OnFaxChanging(global::System.String value);
        partial void OnFaxChanged();
    
        /// <summary>
        /// There are no comments for Property TeleRadiology in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String TeleRadiology
        {
            get
            {
                return _TeleRadiology;
            }
            set
            {
                if (_TeleRadiology != value)
                {
                    OnTeleRadiologyChanging(value);
                    ReportPropertyChanging("TeleRadiology");
                    // Non-nullable; null throws and any other string is stored unchanged.
                    _TeleRadiology = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("TeleRadiology");
                    OnTeleRadiologyChanged();
                }
            }
        }
        private global::System.String _TeleRadiology;
        partial void OnTeleRadiologyChanging(global::System.String value);
        partial void OnTeleRadiologyChanged();
    
        /// <summary>
        /// There are no comments for Property ReferringPhysician in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String ReferringPhysician
        {
            get
            {
                return _ReferringPhysician;
            }
            set
            {
                if (_ReferringPhysician != value)
                {
                    OnReferringPhysicianChanging(value);
                    ReportPropertyChanging("ReferringPhysician");
                    // Non-nullable; null throws and any other string is stored unchanged.
                    _ReferringPhysician = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("ReferringPhysician");
                    OnReferringPhysicianChanged();
                }
            }
        }
        private global::System.String _ReferringPhysician;
        partial void OnReferringPhysicianChanging(global::System.String value);
        partial void OnReferringPhysicianChanged();
    
        /// <summary>
        /// There are no comments for Property IsSuperClient in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsSuperClient
        {
            get
            {
                return _IsSuperClient;
            }
            set
            {
                if (_IsSuperClient != value)
                {
                    OnIsSuperClientChanging(value);
                    ReportPropertyChanging("IsSuperClient");
                    // For a Boolean, SetValidValue returns its argument unchanged. Because false
                    // is the default, setting false on a new Client raises no change.
                    _IsSuperClient = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("IsSuperClient");
                    OnIsSuperClientChanged();
                }
            }
        }
        private global::System.Boolean _IsSuperClient;
        partial void OnIsSuperClientChanging(global::System.Boolean value);
        partial void OnIsSuperClientChanged();
    
        /// <summary>
        /// There are no comments for Property BackupMediumPriority in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 BackupMediumPriority
        {
            get
            {
                return _BackupMediumPriority;
            }
            set
            {
                if (_BackupMediumPriority != value)
                {
                    OnBackupMediumPriorityChanging(value);
                    ReportPropertyChanging("BackupMediumPriority");
                    // Stored as given, with no range check.
                    _BackupMediumPriority = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("BackupMediumPriority");
                    OnBackupMediumPriorityChanged();
                }
            }
        }
        /// <summary>
        /// Starts at 2 and is set neither by the constructor nor by CreateClient. It stays 2 until
        /// assigned, and assigning 2 is a no-op.
        /// </summary>
        private global::System.Int32 _BackupMediumPriority = 2;
        partial void OnBackupMediumPriorityChanging(global::System.Int32 value);
        partial void OnBackupMediumPriorityChanged();
    
        /// <summary>
        /// There are no comments for Property EMail in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String EMail
        {
            get
            {
                return _EMail;
            }
            set
            {
                // After the constructor the field is an empty string, so assigning null counts as
                // a change and runs the full sequence.
                if (_EMail != value)
                {
                    OnEMailChanging(value);
                    ReportPropertyChanging("EMail");
                    // The true argument lets null through, unlike the non-nullable strings above.
                    _EMail = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("EMail");
                    OnEMailChanged();
                }
            }
        }
        private global::System.String _EMail;
        partial void OnEMailChanging(global::System.String value);
        partial void OnEMailChanged();
    
        /// <summary>
        /// There are no comments for Property PostalCode in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String PostalCode
        {
            get
            {
                return _PostalCode;
            }
            set
            {
                if (_PostalCode != value)
                {
                    OnPostalCodeChanging(value);
                    ReportPropertyChanging("PostalCode");
                    // Nullable like EMail, so null is stored rather than rejected.
                    _PostalCode = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("PostalCode");
                    OnPostalCodeChanged();
                }
            }
        }
        private global::System.String _PostalCode;
        partial void OnPostalCodeChanging(global::System.String value);
        partial void OnPostalCodeChanged();
    
        /// <summary>
        /// There are no comments for Property UrlWebsite in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String UrlWebsite
        {
            get
            {
                return _UrlWebsite;
            }
            set
            {
                if (_UrlWebsite != value)
                {
                    OnUrlWebsiteChanging(value);
                    ReportPropertyChanging("UrlWebsite");
                    // Nullable like EMail; no URL format is checked here.
                    _UrlWebsite = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("UrlWebsite");
                    OnUrlWebsiteChanged();
                }
            }
        }
        private global::System.String _UrlWebsite;
        partial void OnUrlWebsiteChanging(global::System.String value);
        partial void OnUrlWebsiteChanged();
    
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                // Nullable comparison treats null versus any date as different, while two equal
                // DateTime values, tick for tick, count as unchanged.
                if (_CreatedDate != value)
                {
                    OnCreatedDateChanging(value);
                    ReportPropertyChanging("CreatedDate");
                    // The value is stored as given, whether null or a date in any DateTimeKind.
                    _CreatedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CreatedDate");
                    OnCreatedDateChanged();
                }
            }
        }
        private Nullable<global::System.DateTime> _CreatedDate;
        partial void OnCreatedDateChanging(Nullable<global::System.DateTime> value);
        partial void OnCreatedDateChanged();
    
        /// <summary>
        /// There are no comments for Property LastModifiedDate in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> LastModifiedDate
        {
            get
            {
                return _LastModifiedDate;
            }
            set
            {
                // When the new stamp equals the stored one to the tick, nothing happens. Otherwise
                // the change is reported like any other property.
                if (_LastModifiedDate != value)
                {
                    OnLastModifiedDateChanging(value);
                    ReportPropertyChanging("LastModifiedDate");
                    // Assigning LastModifiedDate directly is honoured, null included, but any
                    // later change to another scalar overwrites it with DateTime.Now.
                    _LastModifiedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastModifiedDate");
                    OnLastModifiedDateChanged();
                }
            }
        }
        private Nullable<global::System.DateTime> _LastModifiedDate;
        partial void OnLastModifiedDateChanging(Nullable<global::System.DateTime> value);
        partial void OnLastModifiedDateChanged();
    
        /// <summary>
        /// There are no comments for Property BackupMinFillLevel in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 BackupMinFillLevel
        {
            get
            {
                return _BackupMinFillLevel;
            }
            set
            {
                if (_BackupMinFillLevel != value)
                {
                    OnBackupMinFillLevelChanging(value);
                    ReportPropertyChanging("BackupMinFillLevel");
                    // Stored as given, with no range check.
                    _BackupMinFillLevel = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("BackupMinFillLevel");
                    OnBackupMinFillLevelChanged();
                }
            }
        }
        private global::System.Int32 _BackupMinFillLevel;
        partial void OnBackupMinFillLevelChanging(global::System.Int32 value);
        partial void OnBackupMinFillLevelChanged();
    
        /// <summary>
        /// There are no comments for Property IsBackupMediumEncrypted in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsBackupMediumEncrypted
        {
            get
            {
                return _IsBackupMediumEncrypted;
            }
            set
            {
                if (_IsBackupMediumEncrypted != value)
                {
                    OnIsBackupMediumEncryptedChanging(value);
                    ReportPropertyChanging("IsBackupMediumEncrypted");
                    // A Boolean flag stored as given; false is the default, so only true on a new
                    // Client counts as a change.
                    _IsBackupMediumEncrypted = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("IsBackupMediumEncrypted");
                    OnIsBackupMediumEncryptedChanged();
                }
            }
        }
        private global::System.Boolean _IsBackupMediumEncrypted;
        partial void OnIsBackupMediumEncryptedChanging(global::System.Boolean value);
        partial void OnIsBackupMediumEncryptedChanged();
    
        /// <summary>
        /// There are no comments for Property DoBackupMediumVerify in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean DoBackupMediumVerify
        {
            get
            {
                return _DoBackupMediumVerify;
            }
            set
            {
                if (_DoBackupMediumVerify != value)
                {
                    OnDoBackupMediumVerifyChanging(value);
                    ReportPropertyChanging("DoBackupMediumVerify");
                    // A Boolean flag stored as given, with the same false default.
                    _DoBackupMediumVerify = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DoBackupMediumVerify");
                    OnDoBackupMediumVerifyChanged();
                }
            }
        }
        private global::System.Boolean _DoBackupMediumVerify;
        partial void OnDoBackupMediumVerifyChanging(global::System.Boolean value);
        partial void OnDoBackupMediumVerifyChanged();
    
        /// <summary>
        /// There are no comments for Property TimeoutInSecs in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 TimeoutInSecs
        {
            get
            {
                return _TimeoutInSecs;
            }
            set
            {
                if (_TimeoutInSecs != value)
                {
                    OnTimeoutInSecsChanging(value);
                    ReportPropertyChanging("TimeoutInSecs");
                    // Stored as given; zero or negative values are accepted.
                    _TimeoutInSecs = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("TimeoutInSecs");
                    OnTimeoutInSecsChanged();
                }
            }
        }
        private global::System.Int32 _TimeoutInSecs;
        partial void OnTimeoutInSecsChanging(global::System.Int32 value);
        partial void OnTimeoutInSecsChanged();
    
        /// <summary>
        /// There are no comments for Property DoVerify in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean DoVerify
        {
            get
            {
                return _DoVerify;
            }
            set
            {
                if (_DoVerify != value)
                {
                    OnDoVerifyChanging(value);
                    ReportPropertyChanging("DoVerify");
                    // A Boolean flag stored as given, with the same false default.
                    _DoVerify = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DoVerify");
                    OnDoVerifyChanged();
                }
            }
        }
        private global::System.Boolean _DoVerify;
        partial void OnDoVerifyChanging(global::System.Boolean value);
        partial void OnDoVerifyChanged();
    
        /// <summary>
        /// There are no comments for Property UseLargerMedium in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean UseLargerMedium
        {
            get
            {
                return _UseLargerMedium;
            }
            set
            {
                if (_UseLargerMedium != value)
                {
                    OnUseLargerMediumChanging(value);
                    ReportPropertyChanging("UseLargerMedium");
                    // A Boolean flag stored as given, with the same false default.
                    _UseLargerMedium = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("UseLargerMedium");
                    OnUseLargerMediumChanged();
                }
            }
        }
        private global::System.Boolean _UseLargerMedium;
        partial void OnUseLargerMediumChanging(global::System.Boolean value);
        partial void OnUseLargerMediumChanged();
    
        /// <summary>
        /// There are no comments for Property IsEncrypted in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsEncrypted
        {
            get
            {
                return _IsEncrypted;
            }
            set
            {
                if (_IsEncrypted != value)
                {
                    OnIsEncryptedChanging(value);
                    ReportPropertyChanging("IsEncrypted");
                    // A Boolean flag stored as given, with the same false default.
                    _IsEncrypted = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("IsEncrypted");
                    OnIsEncryptedChanged();
                }
            }
        }
        private global::System.Boolean _IsEncrypted;
        partial void OnIsEncryptedChanging(global::System.Boolean value);
        partial void OnIsEncryptedChanged();
    
        /// <summary>
        /// There are no comments for Property MediumPriority in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 MediumPriority
        {
            get
            {
                return _MediumPriority;
            }
            set
            {
                if (_MediumPriority != value)
                {
                    OnMediumPriorityChanging(value);
                    ReportPropertyChanging("MediumPriority");
                    // Stored as given; the field starts at 0, unlike BackupMediumPriority, which
                    // starts at 2.
                    _MediumPriority = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("MediumPriority");
                    OnMediumPriorityChanged();
                }
            }
        }
        private global::System.Int32 _MediumPriority;
        partial void OnMediumPriorityChanging(global::System.Int32 value);
        partial void OnMediumPriorityChanged();

        #endregion

        #region Navigation Properties
        /// <summary>
        /// There are no comments for Orders in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Order_Client", "Order")]
        public EntityCollection<Order> Orders
        {
            // There is no backing field: each read asks the RelationshipManager for the collection
            // that matches this relationship name and target role.
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Order>("RobotManagerDataModel.FK_Order_Client", "Order");
            }
            set
            {
                // Null is ignored, so assigning null leaves the current collection in place. A
                // non-null collection is handed to InitializeRelatedCollection instead of being
                // copied in here.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Order>("RobotManagerDataModel.FK_Order_Client", "Order", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for SopInstances in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_SopInstance_Client", "SopInstance")]
        public EntityCollection<SopInstance> SopInstances
        {
            get
            {
                // Resolved by relationship name and role in the same way as Orders.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SopInstance>("RobotManagerDataModel.FK_SopInstance_Client", "SopInstance");
            }
            set
            {
                // As with Orders, a null assignment is ignored.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SopInstance>("RobotManagerDataModel.FK_SopInstance_Client", "SopInstance", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for BackupMediumSizeType in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_BackupMediumSizeType", "MediaSizeType")]
        public MediaSizeType BackupMediumSizeType
        {
            get
            {
                // Returns the related object held by the EntityReference, or null when no object
                // is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Client_BackupMediumSizeType", "MediaSizeType").Value;
            }
            // Unlike the collection setters, null is passed through, so assigning null clears this
            // relationship. No ReportPropertyChanged call is made here, so nothing in this class
            // stamps LastModifiedDate for it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Client_BackupMediumSizeType", "MediaSizeType").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for BackupMediumSizeType in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<MediaSizeType> BackupMediumSizeTypeReference
        {
            get
            {
                // Exposes the EntityReference itself, so callers can use its Load method or
                // EntityKey instead of the related object.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Client_BackupMediumSizeType", "MediaSizeType");
            }
            set
            {
                // Null is ignored here, while the BackupMediumSizeType setter above passes null
                // through.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Client_BackupMediumSizeType", "MediaSizeType", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for BackupMediumCover in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_BackupMediumCover", "CoverFormat")]
        public CoverFormat BackupMediumCover
        {
            get
            {
                // BackupMediumCover and MediumCover share the target role CoverFormat, and only
                // the relationship name tells them apart. Swapping the two strings would link the
                // wrong column.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Client_BackupMediumCover", "CoverFormat").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Client_BackupMediumCover", "CoverFormat").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for BackupMediumCover in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<CoverFormat> BackupMediumCoverReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Client_BackupMediumCover", "CoverFormat");
            }
            set
            {
                // Null is ignored, as with the other Reference setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Client_BackupMediumCover", "CoverFormat", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for MediumCover in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_CoverFormat", "CoverFormat")]
        public CoverFormat MediumCover
        {
            get
            {
                // Uses the FK_Client_CoverFormat relationship, not the FK_Client_BackupMediumCover
                // one used by BackupMediumCover.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Client_CoverFormat", "CoverFormat").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Client_CoverFormat", "CoverFormat").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for MediumCover in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<CoverFormat> MediumCoverReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Client_CoverFormat", "CoverFormat");
            }
            set
            {
                // Null is ignored, as with the other Reference setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Client_CoverFormat", "CoverFormat", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for MediumSizeType in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_MediaSizeType", "MediaSizeType")]
        public MediaSizeType MediumSizeType
        {
            get
            {
                // Shares the MediaSizeType role with BackupMediumSizeType but uses the
                // FK_Client_MediaSizeType relationship.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Client_MediaSizeType", "MediaSizeType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Client_MediaSizeType", "MediaSizeType").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for MediumSizeType in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<MediaSizeType> MediumSizeTypeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Client_MediaSizeType", "MediaSizeType");
            }
            set
            {
                // Null is ignored, as with the other Reference setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Client_MediaSizeType", "MediaSizeType", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for AETitles in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_Client", "AETitle")]
        public EntityCollection<AETitle> AETitles
        {
            get
            {
                // Resolved by relationship name and role in the same way as Orders.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_Client", "AETitle");
            }
            set
            {
                // Null is ignored, as with the other collection setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_Client", "AETitle", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for BackupMediumPasswordPrintoutLabel in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_BackupMediumPPL", "PasswordPrintoutLabel")]
        public PasswordPrintoutLabel BackupMediumPasswordPrintoutLabel
        {
            get
            {
                // Uses FK_Client_BackupMediumPPL, while MediumPasswordPrintoutLabel uses
                // FK_Client_MediumPPL for the same target role.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Client_BackupMediumPPL", "PasswordPrintoutLabel").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Client_BackupMediumPPL", "PasswordPrintoutLabel").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for BackupMediumPasswordPrintoutLabel in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<PasswordPrintoutLabel> BackupMediumPasswordPrintoutLabelReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Client_BackupMediumPPL", "PasswordPrintoutLabel");
            }
            set
            {
                // Null is ignored, as with the other Reference setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Client_BackupMediumPPL", "PasswordPrintoutLabel", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for MediumPasswordPrintoutLabel in the schema.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_MediumPPL", "PasswordPrintoutLabel")]
        public PasswordPrintoutLabel MediumPasswordPrintoutLabel
        {
            get
            {
                // Setting a related object here, null included, does not refresh LastModifiedDate.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Client_MediumPPL", "PasswordPrintoutLabel").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Client_MediumPPL", "PasswordPrintoutLabel").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for MediumPasswordPrintoutLabel in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<PasswordPrintoutLabel> MediumPasswordPrintoutLabelReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Client_MediumPPL", "PasswordPrintoutLabel");
            }
            set
            {
                // Null is ignored, as with the other Reference setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Client_MediumPPL", "PasswordPrintoutLabel", value);
                }
            }
        }

        #endregion
        #region ChangeTracking
    
        /// <summary>
        /// Reached from ReportPropertyChanged in each scalar setter. Trace for City going from "A"
        /// to "B": ReportPropertyChanged("City") reaches this method, which sets LastModifiedDate,
        /// whose own setter reaches this method again with "LastModifiedDate".
        /// </summary>
        protected override void OnPropertyChanged(String property)
        {
            // The base call runs first, so PropertyChanged listeners hear about the original
            // property before LastModifiedDate changes.
            base.OnPropertyChanged(property);
            // Without this check, stamping LastModifiedDate would re-enter this method and stamp
            // again without end. The comparison is ordinal against the literal name, so renaming
            // the property requires changing this string too.
            if (property != "LastModifiedDate")
                LastModifiedDate = DateTime.Now;
        }
        
        #endregion

        #region Public Methods

        public override string ToString()
        {
            // Shows only Name. A Client built by the constructor or CreateClient without a later
            // Name assignment prints as "Name: ".
            return String.Format("Name: {0}", this.Name);
        }
        #endregion
    }
}
