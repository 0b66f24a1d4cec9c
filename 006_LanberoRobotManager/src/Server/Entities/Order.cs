/*
 * Defines the Entity Framework entity for an order in the RobotManagerDataModel, with its scalar
 * columns, its links to related entities, and helpers that build display text from its SOP
 * instances. Each scalar setter skips equal values, reports the change to the base EntityObject,
 * stores the value through StructuralObject.SetValidValue and reports completion, so the change
 * tracker sees every real edit. Navigation properties fetch related objects from the relationship
 * manager by relationship and end name instead of from fields. State and Operation expose the
 * integer columns StateOrd and CurrentOperationOrd as enums.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lanbero.RobotManager.Server.Entities
{
    /// <summary>
    /// Maps the class to the Order entity of the conceptual model. IsReference=true makes the data
    /// contract serializer keep object identity, so an order reached twice in one object graph is
    /// written once and referenced afterwards.
    /// </summary>
    [EdmEntityType(NamespaceName="RobotManagerDataModel", Name="Order")]
    [DataContract(IsReference=true)]
    [Serializable()]
    public class Order : EntityObject, ISupportsLastModifiedDate
    {
        /// <summary>
        /// The constructor runs first, so the arguments replace its defaults for CreatedDate,
        /// LastModifiedDate, State, Operation and AETile. PriorityOrd, UseLargerMedium, Identifier
        /// and DetailInfos are not parameters, so they keep 2, false, "0" and the empty string. A
        /// null aETile throws from the AETile setter, because the constructor left an empty string
        /// there and that column rejects null.
        /// </summary>
        public static Order CreateOrder(int orderId, int stateOrd, string aETile, long totalDataSize, int timeoutInSecs, int currentOperationOrd, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate, bool isEncrypted, bool doVerify, int totalSopCount)
        {
            Order order = new Order();
            order.OrderId = orderId;
            order.StateOrd = stateOrd;
            order.AETile = aETile;
            order.TotalDataSize = totalDataSize;
            order.TimeoutInSecs = timeoutInSecs;
            order.CurrentOperationOrd = currentOperationOrd;
            order.CreatedDate = createdDate;
            order.LastModifiedDate = lastModifiedDate;
            order.IsEncrypted = isEncrypted;
            order.DoVerify = doVerify;
            order.TotalSopCount = totalSopCount;
            return order;
        }

        #region Primitive Properties
        /// <summary>
        /// Entity key of the order. Assigning the current value reports nothing; any other value
        /// goes through the changing/changed pair that the object state manager uses to record
        /// edits.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public int OrderId
        {
            get
            {
                return _OrderId;
            }
            set
            {
                // The equality check keeps identical assignments from being reported, so writing
                // back an unchanged value does not mark the entity as modified.
                if (_OrderId != value)
                {
                    ReportPropertyChanging("OrderId");
                    _OrderId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("OrderId");
                }
            }
        }
        private int _OrderId;

        /// <summary>
        /// Nullable column where null means no time is recorded. The != comparison on
        /// Nullable&lt;DateTime&gt; treats null and a date as different and two nulls as equal, so
        /// clearing an already-null value reports nothing.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> LastDataReceivedAt
        {
            get
            {
                return _LastDataReceivedAt;
            }
            set
            {
                if (_LastDataReceivedAt != value)
                {
                    ReportPropertyChanging("LastDataReceivedAt");
                    _LastDataReceivedAt = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastDataReceivedAt");
                }
            }
        }
        private Nullable<global::System.DateTime> _LastDataReceivedAt;

        /// <summary>
        /// Integer column behind the State property. State reads and writes only through this
        /// property, so the two can never disagree.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int StateOrd
        {
            get
            {
                return _StateOrd;
            }
            set
            {
                if (_StateOrd != value)
                {
                    ReportPropertyChanging("StateOrd");
                    _StateOrd = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("StateOrd");
                    // Runs only after a real change has been reported, so OnStateOrdChanged never
                    // fires when the current value is assigned again.
                    OnStateOrdChanged();
                }
            }
        }
        private int _StateOrd;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public string AETile
        {
            get
            {
                return _AETile;
            }
            set
            {
                if (_AETile != value)
                {
                    ReportPropertyChanging("AETile");
                    // The false argument declares the column non-nullable. SetValidValue then
                    // rejects null with an exception, so callers must pass at least an empty
                    // string, as the constructor does.
                    _AETile = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("AETile");
                }
            }
        }
        private string _AETile;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int PriorityOrd
        {
            get
            {
                return _PriorityOrd;
            }
            set
            {
                if (_PriorityOrd != value)
                {
                    ReportPropertyChanging("PriorityOrd");
                    _PriorityOrd = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PriorityOrd");
                }
            }
        }
        /// <summary>
        /// The initializer sets 1, but the constructor sets 2. A new Order therefore reads 2,
        /// whether it comes from new Order() or CreateOrder, until a caller assigns another value.
        /// </summary>
        private int _PriorityOrd = 1;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string PatientName
        {
            get
            {
                return _PatientName;
            }
            set
            {
                if (_PatientName != value)
                {
                    ReportPropertyChanging("PatientName");
                    // The true argument lets null through, so an order may carry no patient name.
                    // UpdatePatientNameContentDescription fills or rewrites this value from the
                    // SOP instances.
                    _PatientName = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("PatientName");
                }
            }
        }
        private string _PatientName;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public long TotalDataSize
        {
            get
            {
                return _TotalDataSize;
            }
            set
            {
                if (_TotalDataSize != value)
                {
                    ReportPropertyChanging("TotalDataSize");
                    _TotalDataSize = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("TotalDataSize");
                }
            }
        }
        private long _TotalDataSize;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int TimeoutInSecs
        {
            get
            {
                return _TimeoutInSecs;
            }
            set
            {
                if (_TimeoutInSecs != value)
                {
                    ReportPropertyChanging("TimeoutInSecs");
                    _TimeoutInSecs = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("TimeoutInSecs");
                }
            }
        }
        private int _TimeoutInSecs;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool UseLargerMedium
        {
            get
            {
                return _UseLargerMedium;
            }
            set
            {
                if (_UseLargerMedium != value)
                {
                    ReportPropertyChanging("UseLargerMedium");
                    _UseLargerMedium = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("UseLargerMedium");
                }
            }
        }
        private bool _UseLargerMedium;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                if (_Password != value)
                {
                    ReportPropertyChanging("Password");
                    // Stored exactly as assigned; this class applies no transformation and accepts
                    // null.
                    _Password = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Password");
                }
            }
        }
        private string _Password;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public string Identifier
        {
            get
            {
                return _Identifier;
            }
            set
            {
                if (_Identifier != value)
                {
                    ReportPropertyChanging("Identifier");
                    _Identifier = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Identifier");
                }
            }
        }
        /// <summary>
        /// The initializer sets "0", and neither the constructor nor CreateOrder changes it, so a
        /// new order keeps "0" until assigned. The column is non-nullable, so assigning null
        /// throws.
        /// </summary>
        private string _Identifier = "0";

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int CurrentOperationOrd
        {
            get
            {
                return _CurrentOperationOrd;
            }
            set
            {
                if (_CurrentOperationOrd != value)
                {
                    ReportPropertyChanging("CurrentOperationOrd");
                    _CurrentOperationOrd = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CurrentOperationOrd");
                }
            }
        }
        private int _CurrentOperationOrd;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.DateTime CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                if (_CreatedDate != value)
                {
                    ReportPropertyChanging("CreatedDate");
                    _CreatedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CreatedDate");
                }
            }
        }
        private global::System.DateTime _CreatedDate;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.DateTime LastModifiedDate
        {
            get
            {
                return _LastModifiedDate;
            }
            set
            {
                if (_LastModifiedDate != value)
                {
                    ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastModifiedDate");
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool IsEncrypted
        {
            get
            {
                return _IsEncrypted;
            }
            set
            {
                if (_IsEncrypted != value)
                {
                    ReportPropertyChanging("IsEncrypted");
                    _IsEncrypted = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("IsEncrypted");
                }
            }
        }
        private bool _IsEncrypted;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string ReceivedDataDirectory
        {
            get
            {
                return _ReceivedDataDirectory;
            }
            set
            {
                if (_ReceivedDataDirectory != value)
                {
                    ReportPropertyChanging("ReceivedDataDirectory");
                    _ReceivedDataDirectory = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("ReceivedDataDirectory");
                }
            }
        }
        private string _ReceivedDataDirectory;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string MediaImageDirectory
        {
            get
            {
                return _MediaImageDirectory;
            }
            set
            {
                if (_MediaImageDirectory != value)
                {
                    ReportPropertyChanging("MediaImageDirectory");
                    _MediaImageDirectory = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("MediaImageDirectory");
                }
            }
        }
        private string _MediaImageDirectory;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool DoVerify
        {
            get
            {
                return _DoVerify;
            }
            set
            {
                if (_DoVerify != value)
                {
                    ReportPropertyChanging("DoVerify");
                    _DoVerify = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DoVerify");
                }
            }
        }
        private bool _DoVerify;

        /// <summary>
        /// A separate column. Nothing in this class keeps it in step with the number of items in
        /// SopInstances.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int TotalSopCount
        {
            get
            {
                return _TotalSopCount;
            }
            set
            {
                if (_TotalSopCount != value)
                {
                    ReportPropertyChanging("TotalSopCount");
                    _TotalSopCount = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("TotalSopCount");
                }
            }
        }
        private int _TotalSopCount;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string PatientId
        {
            get
            {
                return _PatientId;
            }
            set
            {
                if (_PatientId != value)
                {
                    ReportPropertyChanging("PatientId");
                    _PatientId = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("PatientId");
                }
            }
        }
        private string _PatientId;

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public string DetailInfos
        {
            get
            {
                return _DetailInfos;
            }
            set
            {
                if (_DetailInfos != value)
                {
                    ReportPropertyChanging("DetailInfos");
                    _DetailInfos = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("DetailInfos");
                }
            }
        }
        /// <summary>
        /// The constructor overwrites this initializer with the empty string, so a new Order holds
        /// "" rather than "-".
        /// </summary>
        private string _DetailInfos = "-";
        #endregion

        #region Navigation Properties
        /// <summary>
        /// Reads and writes the related client through the reference of the FK_Order_Client
        /// relationship, so the Value is null when no client is related. XmlIgnore and SoapIgnore
        /// keep it out of XML and SOAP output, while DataMember keeps it in data contract
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Order_Client", "Client")]
        [SoapIgnore]
        public Client Client
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_Order_Client", "Client").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_Order_Client", "Client").Value = value;
            }
        }

        /// <summary>
        /// Exposes the EntityReference itself, so callers can load or inspect the relationship
        /// without the client object. The setter ignores null; otherwise it calls
        /// InitializeRelatedReference, which attaches a reference built elsewhere, such as by
        /// deserialization, to this entity's relationship manager. Browsable(false) hides it from
        /// designer property grids.
        /// </summary>
        [Browsable(false)]
        [DataMember()]
        public EntityReference<Client> ClientReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_Order_Client", "Client");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Client>("RobotManagerDataModel.FK_Order_Client", "Client", value);
                }
            }
        }

        /// <summary>
        /// Returns the live EntityCollection for FK_Medium_Order, so adding or removing media
        /// through it changes the relationship in the tracker. The setter ignores null and
        /// otherwise initializes the collection from the given one.
        /// </summary>
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Medium_Order", "Medium")]
        [SoapIgnore]
        public EntityCollection<Medium> Mediums
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Medium>("RobotManagerDataModel.FK_Medium_Order", "Medium");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Medium>("RobotManagerDataModel.FK_Medium_Order", "Medium", value);
                }
            }
        }

        /// <summary>
        /// ToString and UpdatePatientNameContentDescription both read this reference. The second
        /// dereferences it without a null check, so the medium type must be related and loaded
        /// before that call.
        /// </summary>
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Order_MediumType", "MediumType")]
        [SoapIgnore]
        public MediumType MediumType
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediumType>("RobotManagerDataModel.FK_Order_MediumType", "MediumType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediumType>("RobotManagerDataModel.FK_Order_MediumType", "MediumType").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember()]
        public EntityReference<MediumType> MediumTypeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediumType>("RobotManagerDataModel.FK_Order_MediumType", "MediumType");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MediumType>("RobotManagerDataModel.FK_Order_MediumType", "MediumType", value);
                }
            }
        }

        /// <summary>
        /// The patient helpers below use only the items currently present in this collection, and
        /// they take "first" in the collection's enumeration order.
        /// </summary>
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_SopInstance_Order", "SopInstance")]
        [SoapIgnore]
        public EntityCollection<SopInstance> SopInstances
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SopInstance>("RobotManagerDataModel.FK_SopInstance_Order", "SopInstance");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SopInstance>("RobotManagerDataModel.FK_SopInstance_Order", "SopInstance", value);
                }
            }
        }

        /// <summary>
        /// Same reference pattern as Client, over the FK_Order_MediaSizeType relationship.
        /// </summary>
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Order_MediaSizeType", "MediaSizeType")]
        [SoapIgnore]
        public MediaSizeType MediaSizeType
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Order_MediaSizeType", "MediaSizeType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Order_MediaSizeType", "MediaSizeType").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember()]
        public EntityReference<MediaSizeType> MediaSizeTypeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Order_MediaSizeType", "MediaSizeType");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Order_MediaSizeType", "MediaSizeType", value);
                }
            }
        }

        /// <summary>
        /// Same reference pattern as Client, over the FK_Order_CoverFormat relationship.
        /// </summary>
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Order_CoverFormat", "CoverFormat")]
        [SoapIgnore]
        public CoverFormat CoverFormat
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Order_CoverFormat", "CoverFormat").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Order_CoverFormat", "CoverFormat").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember()]
        public EntityReference<CoverFormat> CoverFormatReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Order_CoverFormat", "CoverFormat");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<CoverFormat>("RobotManagerDataModel.FK_Order_CoverFormat", "CoverFormat", value);
                }
            }
        }

        /// <summary>
        /// Same reference pattern as Client, over the FK_Order_PasswordPrintoutLabel relationship.
        /// The paired Reference property below ignores null in its setter.
        /// </summary>
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Order_PasswordPrintoutLabel", "PasswordPrintoutLabel")]
        [SoapIgnore]
        public PasswordPrintoutLabel PasswordPrintoutLabel
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Order_PasswordPrintoutLabel", "PasswordPrintoutLabel").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Order_PasswordPrintoutLabel", "PasswordPrintoutLabel").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember()]
        public EntityReference<PasswordPrintoutLabel> PasswordPrintoutLabelReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Order_PasswordPrintoutLabel", "PasswordPrintoutLabel");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_Order_PasswordPrintoutLabel", "PasswordPrintoutLabel", value);
                }
            }
        }
        #endregion

        /// <summary>
        /// The body is empty, so property names passed here, including "OrderState" from
        /// OnStateOrdChanged, reach no further handling in this class.
        /// </summary>
        protected override void OnPropertyChanged(string property)
        {
        }

        /// <summary>
        /// Each default goes through its property setter, so every value that differs from a field
        /// initializer is reported as a change. Entity Framework also runs this constructor before
        /// writing stored values when it materializes a row, so these defaults survive only on new
        /// orders.
        /// </summary>
        public Order()
        {
            // Both dates use local time, and DateTime.Now is read twice, so CreatedDate and
            // LastModifiedDate can differ by a tick.
            CreatedDate = System.DateTime.Now;
            LastModifiedDate = System.DateTime.Now;
            PriorityOrd = 2;
            // Writes CurrentOperationOrd through the enum property; because the field starts at 0,
            // the change is reported only if Idle is not 0.
            Operation = Operation.Idle;
            State = OrderState.InProgress;
            DetailInfos = string.Empty;
            AETile = string.Empty;
        }

        /// <summary>
        /// Called from the StateOrd setter after a real change, passing the name "OrderState" on to
        /// OnPropertyChanged.
        /// </summary>
        private void OnStateOrdChanged()
        {
            this.OnPropertyChanged("OrderState");
        }

        /// <summary>
        /// Joins the medium type name and the first patient name with one space, and uses an empty
        /// string for a missing part. For example, a type named "CD" with no SOP instances gives
        /// "CD " with a trailing space, and no type with patient "Doe^John" gives " Doe^John".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1}", MediumType == null ? string.Empty : MediumType.Name, (GetNameOfFirstPatient()));
        }

        /// <summary>
        /// Returns the empty string when the collection is null or holds no items; otherwise it
        /// returns the PatientName of the item at index 0, which may itself be null.
        /// </summary>
        public string GetNameOfFirstPatient()
        {
            if (SopInstances==null || !SopInstances.Any())
            {
                return string.Empty;
            }
            return SopInstances.ElementAt(0).PatientName;
        }

        /// <summary>
        /// Uses the same empty-collection guard as GetNameOfFirstPatient, then formats the birth
        /// date of the item at index 0 with the ToRobotManagerShortDate extension.
        /// </summary>
        public string GetDateOfBirthOfFirstPatient()
        {
            if (SopInstances == null || !SopInstances.Any())
            {
                return string.Empty;
            }
            return SopInstances.ElementAt(0).PatientsBirthdate.ToRobotManagerShortDate();
        }
        
        /// <summary>
        /// Rewrites PatientName from the distinct patient names in SopInstances, choosing the text
        /// by the medium type flags. Patient and collection media take the first branch even if the
        /// type is also flagged as backup. When none of the three flags is set, PatientName is left
        /// unchanged.
        /// </summary>
        public void UpdatePatientNameContentDescription()
        {
            // Distinct uses ordinal string equality, so names that differ only in case or spacing
            // count as different patients. The count of this list drives every branch below.
            var patientNames = SopInstances.Select(sop => sop.PatientName).Distinct().ToList();
            if (MediumType.IsPatientMedium || MediumType.IsCollectionMedium)
            {
                // With one patient, the name is set only when PatientName is empty, so a value
                // already present is kept.
                if (patientNames.Count()==1)
                {
                    if (string.IsNullOrEmpty(PatientName))
                    {
                        PatientName = PersonNameEx.Format(patientNames.First());
                    }
                }
                else if (patientNames.Count() <= 3)
                {
                    // Covers zero to three names. With zero, the loop adds nothing and PatientName
                    // becomes the empty string. With two or three, each name contributes its last
                    // name, or its formatted full name when the last name is empty, and the parts
                    // are joined with " / ", e.g. "Doe / Roe".
                    var patientLastNames = new List<string>();
                    foreach (var patientName in patientNames)
                    {
                        var personName=new PersonNameEx(patientName);
                        patientLastNames.Add(string.IsNullOrEmpty(personName.LastName) ? personName.FormattedName : personName.LastName);
                    }
                    PatientName = string.Join(" / ", patientLastNames.ToArray());
                }
                else
                {
                    // Four or more distinct names collapse to a count, e.g. six names give "6
                    // Patients".
                    PatientName = string.Format("{0} Patients", patientNames.Count());
                }
            }
            else if (MediumType.IsBackupMedium)
            {
                // Backup media always get a count: one name gives "1 Patient", and zero or several
                // give the plural, e.g. "0 Patients" or "3 Patients".
                var row = patientNames.Count() == 1 ? "Patient" : "Patients";
                PatientName = string.Format("{0} {1}", patientNames.Count(), row);
            }
        }

        #region Handmade properties for enum mapping

        /// <summary>
        /// Casts the stored integer without a range check, so a value that matches no OrderState
        /// member is returned as an unnamed enum value instead of throwing.
        /// </summary>
        public OrderState State
        {
            get
            {
                return (OrderState)this.StateOrd;
            }
            set
            {
                // Writes only on a difference. The StateOrd setter also skips equal values, so
                // assigning the current state reports nothing.
                if ((int)value != this.StateOrd)
                    this.StateOrd = (int)value;
            }
        }

        /// <summary>
        /// Casts CurrentOperationOrd to Operation without a range check, and the setter writes only
        /// when the integer differs, just as State does with StateOrd.
        /// </summary>
        public Operation Operation
        {
            get
            {
                return (Operation)this.CurrentOperationOrd;
            }
            set
            {
                if ((int)value != this.CurrentOperationOrd)
                    this.CurrentOperationOrd = (int)value;
            }
        }

        #endregion
    }
}
