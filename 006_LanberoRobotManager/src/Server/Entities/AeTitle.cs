/*
 * Maps one AETitle row of the RobotManagerDataModel entity model onto an Entity Framework
 * EntityObject. It holds per-title settings for patient and collection media (encryption,
 * verification, size preference, priority, timeouts) and references to a Client, cover formats,
 * media size types and password printout labels. Every scalar setter follows one pattern: compare
 * with the stored field, and only on a real change call ReportPropertyChanging, store the
 * validated value, then call ReportPropertyChanged. ReportPropertyChanged reaches the
 * OnPropertyChanged override at the end of the class, which stamps LastModifiedDate, so any
 * effective edit made through a property also refreshes that date. Navigation properties keep no
 * fields of their own; they go through the entity's RelationshipManager, keyed by relationship
 * name and target role.
 */
namespace Lanbero.RobotManager.Server.Entities {
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// This is one of the tables
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="RobotManagerDataModel", Name="AETitle")]
    public class AETitle : EntityObject, ISupportsNullableLastModifiedDate {
        /// <summary>
        /// Builds a new detached instance from the non-nullable columns that have no field
        /// initializer. AETitleText, Description and the three timeouts keep their defaults
        /// ("Default-AE", empty, 30 seconds), and all navigation references stay empty. Each
        /// assignment goes through its property setter, so any value that differs from the field
        /// default also stamps LastModifiedDate. For example, an id of 5 changes AETitleId from 0
        /// and gets a date, while an id of 0 with every flag false and both priorities 0 changes
        /// nothing and leaves LastModifiedDate null.
        /// </summary>
        public static AETitle CreateAETitle(int aETitleId, bool isPatientMediumEncrypted, bool isCollectionMediumEncrypted, bool doPatientMediumVerify, bool doCollectionMediumVerify, bool patientMediumUseLarger, bool collectionMediumUseLarger, int patientMediumPriority, int collectionMediumPriority) {
            AETitle aETitle = new AETitle();
            aETitle.AETitleId = aETitleId;
            aETitle.IsPatientMediumEncrypted = isPatientMediumEncrypted;
            aETitle.IsCollectionMediumEncrypted = isCollectionMediumEncrypted;
            aETitle.DoPatientMediumVerify = doPatientMediumVerify;
            aETitle.DoCollectionMediumVerify = doCollectionMediumVerify;
            aETitle.PatientMediumUseLarger = patientMediumUseLarger;
            aETitle.CollectionMediumUseLarger = collectionMediumUseLarger;
            aETitle.PatientMediumPriority = patientMediumPriority;
            aETitle.CollectionMediumPriority = collectionMediumPriority;
            return aETitle;
        }
        /// <summary>
        /// Entity key of the row. Entity Framework refuses key changes on an entity attached to a
        /// context when ReportPropertyChanging runs, so set the id before attaching or adding.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public int AETitleId {
            get {
                return this._AETitleId;
            }
            set {
                // Equal values are skipped, so a no-op write raises no change notification and
                // leaves LastModifiedDate untouched; the same guard appears in every scalar setter
                // below.
                if ((this._AETitleId != value)) {
                    // Changing must be reported before the field is overwritten so the change
                    // tracker can still see the old value; Changed follows the store.
                    this.ReportPropertyChanging("AETitleId");
                    this._AETitleId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("AETitleId");
                }
            }
        }
        private int _AETitleId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public string AETitleText {
            get {
                return this._AETitleText;
            }
            set {
                // String inequality compares contents, so assigning an equal but distinct string
                // instance counts as no change.
                if ((this._AETitleText != value)) {
                    this.ReportPropertyChanging("AETitleText");
                    // Passing false as the nullable flag makes SetValidValue throw a
                    // ConstraintException on null, so this setter can never store null.
                    this._AETitleText = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("AETitleText");
                }
            }
        }
        /// <summary>
        /// A new entity starts with this placeholder, so it already satisfies the non-nullable
        /// column before any caller sets a name.
        /// </summary>
        private string _AETitleText = "Default-AE";

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public string Description {
            get {
                return this._Description;
            }
            set {
                if ((this._Description != value)) {
                    this.ReportPropertyChanging("Description");
                    // Same non-null rule as AETitleText: assigning null throws instead of storing
                    // it.
                    this._Description = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("Description");
                }
            }
        }
        /// <summary>
        /// Starting empty rather than null lets a new entity pass the non-null check on Description
        /// without an explicit assignment.
        /// </summary>
        private string _Description = "";
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int PatientMediumTimeoutSecs {
            get {
                return this._PatientMediumTimeoutSecs;
            }
            set {
                if ((this._PatientMediumTimeoutSecs != value)) {
                    this.ReportPropertyChanging("PatientMediumTimeoutSecs");
                    this._PatientMediumTimeoutSecs = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PatientMediumTimeoutSecs");
                }
            }
        }
        /// <summary>
        /// Field initializers write the field directly, so these defaults never trigger a change
        /// notification or a LastModifiedDate stamp.
        /// </summary>
        private int _PatientMediumTimeoutSecs = 30;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int CollectionMediumTimeoutSecs {
            get {
                return this._CollectionMediumTimeoutSecs;
            }
            set {
                if ((this._CollectionMediumTimeoutSecs != value)) {
                    this.ReportPropertyChanging("CollectionMediumTimeoutSecs");
                    this._CollectionMediumTimeoutSecs = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CollectionMediumTimeoutSecs");
                }
            }
        }
        private int _CollectionMediumTimeoutSecs = 30;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int BackupMediumSeriesTimeoutSecs {
            get {
                return this._BackupMediumSeriesTimeoutSecs;
            }
            set {
                if ((this._BackupMediumSeriesTimeoutSecs != value)) {
                    this.ReportPropertyChanging("BackupMediumSeriesTimeoutSecs");
                    this._BackupMediumSeriesTimeoutSecs = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("BackupMediumSeriesTimeoutSecs");
                }
            }
        }
        private int _BackupMediumSeriesTimeoutSecs = 30;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                global::System.Nullable<System.DateTime> nullable = this._CreatedDate;
                global::System.Nullable<System.DateTime> value2 = value;
                // A change is reported when exactly one side is null, or when both have values
                // that differ. Null to null is not a change, and neither is 10:00 to 10:00. Null
                // to 10:00, or 10:00 to 11:00, is reported.
                if ((!((nullable.HasValue == value2.HasValue)) || ((nullable.HasValue && value2.HasValue) && (nullable.GetValueOrDefault() != value2.GetValueOrDefault())))) {
                    this.ReportPropertyChanging("CreatedDate");
                    this._CreatedDate = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CreatedDate");
                }
            }
        }
        private Nullable<global::System.DateTime> _CreatedDate;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> LastModifiedDate {
            get {
                return this._LastModifiedDate;
            }
            set {
                global::System.Nullable<System.DateTime> nullable = this._LastModifiedDate;
                global::System.Nullable<System.DateTime> value2 = value;
                // Same null-aware comparison as CreatedDate. The resulting notification carries
                // the name "LastModifiedDate", which the override ignores, so stamping does not
                // recurse.
                if ((!((nullable.HasValue == value2.HasValue)) || ((nullable.HasValue && value2.HasValue) && (nullable.GetValueOrDefault() != value2.GetValueOrDefault())))) {
                    this.ReportPropertyChanging("LastModifiedDate");
                    this._LastModifiedDate = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("LastModifiedDate");
                }
            }
        }
        private Nullable<global::System.DateTime> _LastModifiedDate;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool IsPatientMediumEncrypted {
            get {
                return this._IsPatientMediumEncrypted;
            }
            set {
                if ((this._IsPatientMediumEncrypted != value)) {
                    this.ReportPropertyChanging("IsPatientMediumEncrypted");
                    this._IsPatientMediumEncrypted = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsPatientMediumEncrypted");
                }
            }
        }
        private bool _IsPatientMediumEncrypted;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool IsCollectionMediumEncrypted {
            get {
                return this._IsCollectionMediumEncrypted;
            }
            set {
                if ((this._IsCollectionMediumEncrypted != value)) {
                    this.ReportPropertyChanging("IsCollectionMediumEncrypted");
                    this._IsCollectionMediumEncrypted = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsCollectionMediumEncrypted");
                }
            }
        }
        private bool _IsCollectionMediumEncrypted;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool DoPatientMediumVerify {
            get {
                return this._DoPatientMediumVerify;
            }
            set {
                if ((this._DoPatientMediumVerify != value)) {
                    this.ReportPropertyChanging("DoPatientMediumVerify");
                    this._DoPatientMediumVerify = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DoPatientMediumVerify");
                }
            }
        }
        private bool _DoPatientMediumVerify;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool DoCollectionMediumVerify {
            get {
                return this._DoCollectionMediumVerify;
            }
            set {
                if ((this._DoCollectionMediumVerify != value)) {
                    this.ReportPropertyChanging("DoCollectionMediumVerify");
                    this._DoCollectionMediumVerify = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DoCollectionMediumVerify");
                }
            }
        }
        private bool _DoCollectionMediumVerify;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool PatientMediumUseLarger {
            get {
                return this._PatientMediumUseLarger;
            }
            set {
                if ((this._PatientMediumUseLarger != value)) {
                    this.ReportPropertyChanging("PatientMediumUseLarger");
                    this._PatientMediumUseLarger = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PatientMediumUseLarger");
                }
            }
        }
        private bool _PatientMediumUseLarger;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool CollectionMediumUseLarger {
            get {
                return this._CollectionMediumUseLarger;
            }
            set {
                if ((this._CollectionMediumUseLarger != value)) {
                    this.ReportPropertyChanging("CollectionMediumUseLarger");
                    this._CollectionMediumUseLarger = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CollectionMediumUseLarger");
                }
            }
        }
        private bool _CollectionMediumUseLarger;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int PatientMediumPriority {
            get {
                return this._PatientMediumPriority;
            }
            set {
                if ((this._PatientMediumPriority != value)) {
                    this.ReportPropertyChanging("PatientMediumPriority");
                    this._PatientMediumPriority = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PatientMediumPriority");
                }
            }
        }
        private int _PatientMediumPriority;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int CollectionMediumPriority {
            get {
                return this._CollectionMediumPriority;
            }
            set {
                if ((this._CollectionMediumPriority != value)) {
                    this.ReportPropertyChanging("CollectionMediumPriority");
                    this._CollectionMediumPriority = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CollectionMediumPriority");
                }
            }
        }
        private int _CollectionMediumPriority;
        /// <summary>
        /// Related CoverFormat for collection media, read and written through the
        /// FK_AETitle_CollectionMediumCover reference. The getter yields null when nothing is
        /// related or nothing has been loaded. XmlIgnore and SoapIgnore leave it out of XML and
        /// SOAP output, while DataMember keeps it in DataContract serialization, where IsReference
        /// on the class preserves shared and cyclic references.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_CollectionMediumCover", "CoverFormat")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        public CoverFormat CollectionMediumCover {
            get {
                // PatientMediumCover also targets CoverFormat, so the relationship name, not the
                // type, selects which of the two references is used.
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_AETitle_CollectionMediumCover", "CoverFormat").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_AETitle_CollectionMediumCover", "CoverFormat").Value = value;
            }
        }
        /// <summary>
        /// Exposes the EntityReference itself, for example to Load the related row or read its key
        /// without loading it. Browsable false hides it from property grids.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<CoverFormat> CollectionMediumCoverReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_AETitle_CollectionMediumCover", "CoverFormat");
            }
            set {
                // A null assignment is ignored and the current reference stays in place. A
                // non-null one is wired into this entity's RelationshipManager under the
                // collection-cover relationship.
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<CoverFormat>("RobotManagerDataModel.FK_AETitle_CollectionMediumCover", "CoverFormat", value);
                }
            }
        }
        /// <summary>
        /// Collection-medium size type. Its relationship is FK_AETitle_CollectionMediaSizeType,
        /// spelled with "Media", so the string differs from the property name and must be matched
        /// exactly.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_CollectionMediaSizeType", "MediaSizeType")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        public MediaSizeType CollectionMediumSizeType {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_AETitle_CollectionMediaSizeType", "MediaSizeType").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_AETitle_CollectionMediaSizeType", "MediaSizeType").Value = value;
            }
        }
        /// <summary>
        /// Reference accessor for the collection size type, with the same null-ignoring setter as
        /// the other reference properties.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<MediaSizeType> CollectionMediumSizeTypeReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_AETitle_CollectionMediaSizeType", "MediaSizeType");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_AETitle_CollectionMediaSizeType", "MediaSizeType", value);
                }
            }
        }
        /// <summary>
        /// Owning Client. ToString reads its Name and falls back to a placeholder when this returns
        /// null.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_Client", "Client")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        public Client Client {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_AETitle_Client", "Client").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_AETitle_Client", "Client").Value = value;
            }
        }
        /// <summary>
        /// Reference accessor for the client relationship. Assigning null here does not detach the
        /// client; it is simply skipped.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<Client> ClientReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_AETitle_Client", "Client");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<Client>("RobotManagerDataModel.FK_AETitle_Client", "Client", value);
                }
            }
        }
        /// <summary>
        /// Password printout label for collection media. The relationship name uses the
        /// abbreviation PPL while the property spells the type out.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_CollectionPPL", "PasswordPrintoutLabel")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        public PasswordPrintoutLabel CollectionMediumPasswordPrintoutLabel {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_AETitle_CollectionPPL", "PasswordPrintoutLabel").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_AETitle_CollectionPPL", "PasswordPrintoutLabel").Value = value;
            }
        }
        /// <summary>
        /// Reference accessor for the collection label, with a null-ignoring setter as above.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<PasswordPrintoutLabel> CollectionMediumPasswordPrintoutLabelReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_AETitle_CollectionPPL", "PasswordPrintoutLabel");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_AETitle_CollectionPPL", "PasswordPrintoutLabel", value);
                }
            }
        }
        /// <summary>
        /// Patient-side counterpart of CollectionMediumCover. It uses the
        /// FK_AETitle_PatientMediumCover relationship, so the two covers never share a reference.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_PatientMediumCover", "CoverFormat")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        public CoverFormat PatientMediumCover {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_AETitle_PatientMediumCover", "CoverFormat").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_AETitle_PatientMediumCover", "CoverFormat").Value = value;
            }
        }
        /// <summary>
        /// Reference accessor for the patient cover. Null assignments are ignored.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<CoverFormat> PatientMediumCoverReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<CoverFormat>("RobotManagerDataModel.FK_AETitle_PatientMediumCover", "CoverFormat");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<CoverFormat>("RobotManagerDataModel.FK_AETitle_PatientMediumCover", "CoverFormat", value);
                }
            }
        }
        /// <summary>
        /// Patient-side size type through FK_AETitle_PatientMediaSizeType, again spelled with
        /// "Media" in the relationship string.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_PatientMediaSizeType", "MediaSizeType")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        public MediaSizeType PatientMediumSizeType {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_AETitle_PatientMediaSizeType", "MediaSizeType").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_AETitle_PatientMediaSizeType", "MediaSizeType").Value = value;
            }
        }
        /// <summary>
        /// Reference accessor for the patient size type, with the same null-ignoring setter.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<MediaSizeType> PatientMediumSizeTypeReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_AETitle_PatientMediaSizeType", "MediaSizeType");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_AETitle_PatientMediaSizeType", "MediaSizeType", value);
                }
            }
        }
        /// <summary>
        /// Patient-side password printout label, kept separate from the collection label through
        /// FK_AETitle_PatientPPL.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_PatientPPL", "PasswordPrintoutLabel")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        public PasswordPrintoutLabel PatientMediumPasswordPrintoutLabel {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_AETitle_PatientPPL", "PasswordPrintoutLabel").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_AETitle_PatientPPL", "PasswordPrintoutLabel").Value = value;
            }
        }
        /// <summary>
        /// Reference accessor for the patient label. Null assignments are ignored, as with every
        /// reference setter in this class.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<PasswordPrintoutLabel> PatientMediumPasswordPrintoutLabelReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_AETitle_PatientPPL", "PasswordPrintoutLabel");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<PasswordPrintoutLabel>("RobotManagerDataModel.FK_AETitle_PatientPPL", "PasswordPrintoutLabel", value);
                }
            }
        }

        /// <summary>
        /// Formats the title text and client name for display. A new instance with no related
        /// client prints "AE: Default-AE  Client: &lt;no Client&gt;".
        /// </summary>
        public override string ToString() {
            return String.Format("AE: {0}  Client: {1}", this.AETitleText,
                this.Client != null ? this.Client.Name : "<no Client>");
        }

        /// <summary>
        /// Runs after each effective scalar change, because ReportPropertyChanged raises
        /// OnPropertyChanged with the property name.
        /// </summary>
        protected override void OnPropertyChanged(String property) {
            // The base call comes first, so PropertyChanged listeners are notified of the original
            // property before LastModifiedDate changes.
            base.OnPropertyChanged(property);
            // Excluding LastModifiedDate stops the assignment below from re-entering this method
            // without end; any other name, CreatedDate included, leads to a stamp.
            if (property != "LastModifiedDate")
                this.LastModifiedDate = DateTime.Now;
        }
    }
}
