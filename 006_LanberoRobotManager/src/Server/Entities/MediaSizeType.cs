/*
 * Defines the Entity Framework entity for a media size record: a key, a description, a size in
 * megabytes and two timestamps, plus links to the DeviceBin, AETitle, Client, Medium and Order
 * entities that point at it. Each scalar setter skips equal values and reports a real change to
 * the change tracker. That report reaches the OnPropertyChanged override, which stamps
 * LastModifiedDate with the local time. The navigation properties keep no fields; they read and
 * attach related collections through the relationship manager. ToString and GetIsBlueraySize
 * derive display text and a size test from the scalar values.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Services;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lanbero.RobotManager.Server.Entities
{
    /// <summary>
    /// Maps the class to the MediaSizeType entity of the RobotManagerDataModel model.
    /// IsReference=true makes DataContract serialization keep object identity, which the two-way
    /// links need: Medium.MediaSizeType points here and this type's Medium collection points back.
    /// </summary>
    [EdmEntityType(NamespaceName="RobotManagerDataModel", Name="MediaSizeType")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public class MediaSizeType : EntityObject, ISupportsLastModifiedDate
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new MediaSizeType object.
        /// </summary>
        /// <param name="mediumSizeTypeId">Initial value of the MediumSizeTypeId property.</param>
        /// <param name="description">Initial value of the Description property.</param>
        /// <param name="sizeInMb">Initial value of the SizeInMb property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        public static MediaSizeType CreateMediaSizeType(global::System.Int32 mediumSizeTypeId, global::System.String description, global::System.Int32 sizeInMb, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate)
        {
            // Values go through the property setters, so each one that differs from its default
            // reports a change and re-stamps LastModifiedDate with the current time.
            // LastModifiedDate is assigned last so that the caller's value is the one that
            // remains. Description must be non-null because its setter rejects null.
            MediaSizeType mediaSizeType = new MediaSizeType();
            mediaSizeType.MediumSizeTypeId = mediumSizeTypeId;
            mediaSizeType.Description = description;
            mediaSizeType.SizeInMb = sizeInMb;
            mediaSizeType.CreatedDate = createdDate;
            mediaSizeType.LastModifiedDate = lastModifiedDate;
            return mediaSizeType;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 MediumSizeTypeId
        {
            get
            {
                return _MediumSizeTypeId;
            }
            set
            {
                // An equal value returns early, so assigning the same key again raises no
                // notification and leaves LastModifiedDate as it was.
                if (_MediumSizeTypeId != value)
                {
                    // ReportPropertyChanging comes before the field write and
                    // ReportPropertyChanged after it, so the change tracker sees the old value and
                    // then the new one. ReportPropertyChanged ends in the OnPropertyChanged
                    // override further down, which is where the timestamp gets updated.
                    ReportPropertyChanging("MediumSizeTypeId");
                    _MediumSizeTypeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("MediumSizeTypeId");
                }
            }
        }
        /// <summary>
        /// Backing field of the entity key; within this class only the setter writes it, so every
        /// change passes through tracking.
        /// </summary>
        private global::System.Int32 _MediumSizeTypeId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description != value)
                {
                    ReportPropertyChanging("Description");
                    // The false argument marks the value as non-nullable, so assigning null throws
                    // instead of storing it.
                    _Description = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Description");
                }
            }
        }
        private global::System.String _Description;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 SizeInMb
        {
            get
            {
                return _SizeInMb;
            }
            set
            {
                // Same early return as the key; a changed size re-stamps LastModifiedDate through
                // the override.
                if (_SizeInMb != value)
                {
                    ReportPropertyChanging("SizeInMb");
                    // The value is kept as whole megabytes, and both ToString and GetIsBlueraySize
                    // read it unchanged.
                    _SizeInMb = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SizeInMb");
                }
            }
        }
        private global::System.Int32 _SizeInMb;
    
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
                // The OnPropertyChanged override never touches CreatedDate, so after construction
                // it changes only when assigned explicitly.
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
                // This setter's own ReportPropertyChanged also calls OnPropertyChanged, and the
                // name check there keeps the timestamp from re-stamping itself in a loop.
                if (_LastModifiedDate != value)
                {
                    ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastModifiedDate");
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_DeviceBin_MediaSizeType", "DeviceBin")]
        public EntityCollection<DeviceBin> DeviceBins
        {
            get
            {
                // The collection for the FK_DeviceBin_MediaSizeType association is held by the
                // relationship manager, not by a field of this class.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DeviceBin>("RobotManagerDataModel.FK_DeviceBin_MediaSizeType", "DeviceBin");
            }
            set
            {
                // A null collection is ignored. A non-null one is handed to
                // InitializeRelatedCollection, which attaches a collection built elsewhere, for
                // example during deserialization.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DeviceBin>("RobotManagerDataModel.FK_DeviceBin_MediaSizeType", "DeviceBin", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_AETitle_CollectionMediaSizeType", "AETitle")]
        public EntityCollection<AETitle> AETitle
        {
            get
            {
                // AETitle and AETitles both hold AETitle entities but follow different
                // associations: FK_AETitle_CollectionMediaSizeType here and
                // FK_AETitle_PatientMediaSizeType below. The property chosen therefore decides
                // which foreign key a change affects.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_CollectionMediaSizeType", "AETitle");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_CollectionMediaSizeType", "AETitle", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_AETitle_PatientMediaSizeType", "AETitle")]
        public EntityCollection<AETitle> AETitles
        {
            get
            {
                // Patient-side association for AETitle; the null rule of the setter below matches
                // the one for AETitle.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_PatientMediaSizeType", "AETitle");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_PatientMediaSizeType", "AETitle", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Client_BackupMediumSizeType", "Client")]
        public EntityCollection<Client> Clients
        {
            get
            {
                // Clients follows FK_Client_BackupMediumSizeType, while Client1 follows
                // FK_Client_MediaSizeType. Both yield Client entities, so choose by association
                // and not by name.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Client>("RobotManagerDataModel.FK_Client_BackupMediumSizeType", "Client");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Client>("RobotManagerDataModel.FK_Client_BackupMediumSizeType", "Client", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Client_MediaSizeType", "Client")]
        public EntityCollection<Client> Client1
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Client>("RobotManagerDataModel.FK_Client_MediaSizeType", "Client");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Client>("RobotManagerDataModel.FK_Client_MediaSizeType", "Client", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Medium_MediaSizeType", "Medium")]
        public EntityCollection<Medium> Medium
        {
            get
            {
                // Inverse side of Medium.MediaSizeType; adding a Medium here and setting that
                // reference on the Medium describe the same FK_Medium_MediaSizeType link.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Medium>("RobotManagerDataModel.FK_Medium_MediaSizeType", "Medium");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Medium>("RobotManagerDataModel.FK_Medium_MediaSizeType", "Medium", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Order_MediaSizeType", "Order")]
        public EntityCollection<Order> Orders
        {
            get
            {
                // Orders that reference this size through FK_Order_MediaSizeType.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Order>("RobotManagerDataModel.FK_Order_MediaSizeType", "Order");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Order>("RobotManagerDataModel.FK_Order_MediaSizeType", "Order", value);
                }
            }
        }

        #endregion

        #region Construction
        /// <summary>
        /// Objects built directly, or by the factory before it overwrites them, start with both
        /// timestamps at construction time.
        /// </summary>
        public MediaSizeType()
        {
            // Setting CreatedDate already triggers the override, which stamps LastModifiedDate.
            // The next line sets it again, so both end at about the moment of construction.
            CreatedDate = DateTime.Now;
            LastModifiedDate = DateTime.Now;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs after every reported change. The base call raises the PropertyChanged event first.
        /// After that, any property other than LastModifiedDate refreshes the timestamp with local
        /// time, which is itself a tracked change. Without the name check, setting LastModifiedDate
        /// would report a change, call back here and keep recursing.
        /// </summary>
        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if (property != "LastModifiedDate")
            {
                LastModifiedDate = DateTime.Now;
            }
        }

        public override string ToString()
        {
            // For a Description of "Disc" and a SizeInMb of 700 the result is "Disc - 700MByte". A
            // null Description formats as empty, which gives " - 700MByte".
            return string.Format("{0} - {1}MByte", Description, SizeInMb);
        }

        public bool GetIsBlueraySize()
        {
            // The comparison is strict: 8500 returns false and 8501 returns true.
            return SizeInMb > 8500;
        }
        #endregion

    }
}
