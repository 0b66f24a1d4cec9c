/*
 * Defines the Entity Framework entity for a medium record. It holds image and label file paths, a
 * volume id, a numeric state, a progress value, optional error text and timestamps, plus links to
 * one Order, one MediaSizeType and many SopInstance entities. Scalar setters skip equal values and
 * report changes to the change tracker, and the OnPropertyChanged override then stamps
 * LastModifiedDate. StateOrd is the stored form of State: a change to it also raises a "State"
 * notification, and State casts it to and from MediumJobStatusCodes. MediumJobInfo is a plain
 * property that carries no Entity Framework or DataMember attribute, so it sits outside the mapped
 * and serialized data.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Services;
using Lanbero.RobotDevice;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lanbero.RobotManager.Server.Entities
{
    /// <summary>
    /// IsReference=true keeps object identity in DataContract serialization, which the two-way link
    /// between Medium and MediaSizeType needs.
    /// </summary>
    [EdmEntityType(NamespaceName="RobotManagerDataModel", Name="Medium")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public class Medium : EntityObject, ISupportsLastModifiedDate
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Medium object.
        /// </summary>
        /// <param name="mediumId">Initial value of the MediumId property.</param>
        /// <param name="mediumImagePath">Initial value of the MediumImagePath property.</param>
        /// <param name="labelFilePath">Initial value of the LabelFilePath property.</param>
        /// <param name="volumeId">Initial value of the VolumeId property.</param>
        /// <param name="stateOrd">Initial value of the StateOrd property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        /// <param name="progress">Initial value of the Progress property.</param>
        public static Medium CreateMedium(global::System.Int32 mediumId, global::System.String mediumImagePath, global::System.String labelFilePath, global::System.String volumeId, global::System.Int32 stateOrd, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate, global::System.Int32 progress)
        {
            // Setters run in order, and each real change re-stamps LastModifiedDate. For that
            // reason lastModifiedDate is assigned after Progress, the last other value; moving it
            // earlier would let a later setter overwrite it with the current time. Setting
            // stateOrd also raises a State notification. ErrorString is left null, which its
            // mapping allows, while the three string arguments must be non-null.
            Medium medium = new Medium();
            medium.MediumId = mediumId;
            medium.MediumImagePath = mediumImagePath;
            medium.LabelFilePath = labelFilePath;
            medium.VolumeId = volumeId;
            medium.StateOrd = stateOrd;
            medium.CreatedDate = createdDate;
            medium.Progress = progress;
            medium.LastModifiedDate = lastModifiedDate;
            return medium;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 MediumId
        {
            get
            {
                return _MediumId;
            }
            set
            {
                // This is the entity key. As with every setter here, an equal value returns early
                // without notifications or a timestamp change.
                if (_MediumId != value)
                {
                    ReportPropertyChanging("MediumId");
                    _MediumId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("MediumId");
                }
            }
        }
        private global::System.Int32 _MediumId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String MediumImagePath
        {
            get
            {
                return _MediumImagePath;
            }
            set
            {
                if (_MediumImagePath != value)
                {
                    ReportPropertyChanging("MediumImagePath");
                    // The false argument makes the path required, so assigning null throws.
                    _MediumImagePath = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("MediumImagePath");
                }
            }
        }
        private global::System.String _MediumImagePath;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String LabelFilePath
        {
            get
            {
                return _LabelFilePath;
            }
            set
            {
                if (_LabelFilePath != value)
                {
                    ReportPropertyChanging("LabelFilePath");
                    // Required like MediumImagePath; a null label path throws here.
                    _LabelFilePath = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("LabelFilePath");
                }
            }
        }
        private global::System.String _LabelFilePath;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String VolumeId
        {
            get
            {
                return _VolumeId;
            }
            set
            {
                if (_VolumeId != value)
                {
                    ReportPropertyChanging("VolumeId");
                    // Kept as text, and required like the paths.
                    _VolumeId = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("VolumeId");
                }
            }
        }
        private global::System.String _VolumeId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 StateOrd
        {
            get
            {
                return _StateOrd;
            }
            set
            {
                // Only a real change reaches the block, and there OnStateOrdChanged follows the
                // usual changing/changed pair.
                if (_StateOrd != value)
                {
                    ReportPropertyChanging("StateOrd");
                    _StateOrd = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("StateOrd");
                    // Raises a second notification named State, so listeners bound to State
                    // refresh even when only StateOrd was written. Through the override, this also
                    // re-stamps LastModifiedDate a second time.
                    OnStateOrdChanged();
                }
            }
        }
        /// <summary>
        /// Raw integer behind State. Any Int32 is stored, including values that match no
        /// MediumJobStatusCodes member.
        /// </summary>
        private global::System.Int32 _StateOrd;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
                // The name check in OnPropertyChanged stops this setter's own change report from
                // re-stamping the timestamp again.
                if (_LastModifiedDate != value)
                {
                    ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastModifiedDate");
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String ErrorString
        {
            get
            {
                return _ErrorString;
            }
            set
            {
                if (_ErrorString != value)
                {
                    ReportPropertyChanging("ErrorString");
                    // The true argument marks ErrorString as nullable, so null is stored and
                    // replaces any earlier error text.
                    _ErrorString = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("ErrorString");
                }
            }
        }
        private global::System.String _ErrorString;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                // The setter enforces no range, so any Int32 is accepted, and each change of
                // progress also refreshes LastModifiedDate.
                if (_Progress != value)
                {
                    ReportPropertyChanging("Progress");
                    _Progress = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Progress");
                }
            }
        }
        private global::System.Int32 _Progress;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Medium_Order", "Order")]
        public Order Order
        {
            get
            {
                // Reads the Value of the FK_Medium_Order reference, which is null when no related
                // Order is present.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Order>("RobotManagerDataModel.FK_Medium_Order", "Order").Value;
            }
            // Assigning Value changes the FK_Medium_Order link, and assigning null removes it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Order>("RobotManagerDataModel.FK_Medium_Order", "Order").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [Browsable(false)]
        [DataMember()]
        public EntityReference<Order> OrderReference
        {
            get
            {
                // Returns the reference object itself, so callers can load the Order or inspect
                // the link without going through Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Order>("RobotManagerDataModel.FK_Medium_Order", "Order");
            }
            set
            {
                // A null reference is ignored. A non-null one is attached through
                // InitializeRelatedReference, for example after deserialization.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Order>("RobotManagerDataModel.FK_Medium_Order", "Order", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_SopInstance_Medium", "SopInstance")]
        public EntityCollection<SopInstance> SopInstances
        {
            get
            {
                // SopInstance entities linked to this medium through FK_SopInstance_Medium.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SopInstance>("RobotManagerDataModel.FK_SopInstance_Medium", "SopInstance");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SopInstance>("RobotManagerDataModel.FK_SopInstance_Medium", "SopInstance", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Medium_MediaSizeType", "MediaSizeType")]
        public MediaSizeType MediaSizeType
        {
            get
            {
                // Same pattern as Order, but through FK_Medium_MediaSizeType; the matching
                // collection is MediaSizeType.Medium.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Medium_MediaSizeType", "MediaSizeType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Medium_MediaSizeType", "MediaSizeType").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [Browsable(false)]
        [DataMember()]
        public EntityReference<MediaSizeType> MediaSizeTypeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Medium_MediaSizeType", "MediaSizeType");
            }
            set
            {
                // As with OrderReference, null is ignored and only a non-null reference is
                // attached.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_Medium_MediaSizeType", "MediaSizeType", value);
                }
            }
        }

        #endregion

        /// <summary>
        /// Has no Edm or DataMember attribute, so DataContract serialization skips it and setting
        /// it raises no change notification or timestamp update.
        /// </summary>
        public MediumJobInfoBase MediumJobInfo{ get; set; }

        #region Construction
        /// <summary>
        /// Both timestamps start at construction time; the factory then overwrites them with its
        /// arguments.
        /// </summary>
        public Medium()
        {
            CreatedDate = DateTime.Now;
            LastModifiedDate = DateTime.Now;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Calls OnPropertyChanged directly instead of ReportPropertyChanged, so only the
        /// PropertyChanged event and the timestamp override see State. State has no mapping
        /// attribute, so there is nothing for the change tracker to record.
        /// </summary>
        private void OnStateOrdChanged()
        {
            OnPropertyChanged("State");
        }

        /// <summary>
        /// The base call raises PropertyChanged. Every name except LastModifiedDate, including the
        /// synthetic "State", then refreshes the timestamp, and the name check keeps that update
        /// from recursing.
        /// </summary>
        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if (property != "LastModifiedDate")
            {
                LastModifiedDate = DateTime.Now;
            }
        }
        #endregion

        #region State
        public bool HasState(MediumJobStatusCodes state)
        {
            // Compares against the cast of StateOrd, so a match needs a MediumJobStatusCodes value
            // with the same number.
            return State == state;
         
        }
        #endregion


        #region Entity State Map
        public MediumJobStatusCodes State
        {
            get
            {
                // An enum cast does not throw, so an integer with no named member comes back as an
                // unnamed MediumJobStatusCodes value.
                return (MediumJobStatusCodes)StateOrd;
            }
            set
            {
                // Writing State goes through StateOrd, so it gets the same equality check, both
                // notifications and the timestamp update.
                StateOrd = (int) value;
            }
        }
        #endregion
    }
}
