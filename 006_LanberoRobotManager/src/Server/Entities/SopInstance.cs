/*
 * Maps one SOP instance row of the RobotManagerDataModel (patient, study, series, file and size
 * data) onto an Entity Framework EntityObject that WCF can carry through its data contract. Each
 * scalar property keeps a private backing field. Only when the new value differs does the setter
 * wrap the assignment in ReportPropertyChanging and ReportPropertyChanged, so the object context's
 * change tracker and PropertyChanged listeners both see the edit. The Medium, Order and Client
 * links have no fields; they are read and written through the entity's RelationshipManager under
 * the FK_SopInstance association names. GetFullFilepath joins FilePath onto the related Order's
 * ReceivedDataDirectory, so an Order must be resolvable before it is called, while the temporary
 * storage location lives only in memory.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.IO;
using System.ServiceModel.Web;
using System.Runtime.Serialization;

using System.Xml.Serialization;

using Lanbero.RobotDevice;

using ClearCanvas.Dicom;

using log4net;
namespace Lanbero.RobotManager.Server.Entities
{
    /// <summary>
    /// DataContract with IsReference = true makes the data contract serializer write each instance
    /// once and refer back to it by id, so an instance reached through several related entities is
    /// not duplicated. EdmEntityType binds the class to the SopInstance entity type in the
    /// RobotManagerDataModel namespace.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "RobotManagerDataModel", Name = "SopInstance")]
    public class SopInstance : EntityObject, ISupportsLastModifiedDate
    {
        /// <summary>
        /// Backing fields hold the current values. They are written only through the property
        /// setters, so every change reaches the change tracker; writing a field directly would
        /// bypass tracking and the change would not be saved.
        /// </summary>
        private int _SopInstanceId;
        private string _PatientName;
        private string _PatientId;
        /// <summary>
        /// Nullable dates, sizes and numbers let a row hold missing values; a null here means the
        /// value was not recorded.
        /// </summary>
        private Nullable<DateTime> _PatientsBirthdate;
        private string _StudyInstanceUid;
        private string _StudyDescription;
        private Nullable<DateTime> _StudyDate;
        private string _SeriesInstanceUid;
        private string _SeriesDescription;
        private Nullable<DateTime> _SeriesDate;
        private string _SopInstanceUid;
        private Nullable<DateTime> _ReceivedOn;
        private string _FilePath;
        private string _ThumbnailPath;
        private Nullable<long> _SizeOnDisk;
        private Nullable<long> _UncompressedSize;
        private bool _IsArchiveData;
        private string _Modality;
        /// <summary>
        /// CreatedDate and LastModifiedDate are the only non-nullable dates; the constructor fills
        /// both with the current local time.
        /// </summary>
        private DateTime _CreatedDate;
        private DateTime _LastModifiedDate;
        private Nullable<int> _InstanceNumber;
        /// <summary>
        ///  Creates a new SopInstance object.
        /// </summary> 
        public static SopInstance CreateSopInstance(int sopInstanceId, bool isArchiveData, DateTime createdDate, DateTime lastModifiedDate)
        {
            // The object initializer runs after the parameterless constructor, so the passed
            // createdDate and lastModifiedDate overwrite the DateTime.Now defaults set there. All
            // other properties keep their defaults: null strings, dates and sizes, and a zero id
            // unless one is given.
            return new SopInstance()
            {
                SopInstanceId = sopInstanceId,
                IsArchiveData = isArchiveData,
                CreatedDate = createdDate,
                LastModifiedDate = lastModifiedDate
            };
        }

        /// <summary>
        /// EntityKeyProperty marks SopInstanceId as the entity key; Entity Framework rejects a
        /// change to the key of an entity already tracked by a context.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMember()]
        public int SopInstanceId
        {
            get
            {
                return this._SopInstanceId;
            }
            set
            {
                // Equal assignments return early, so setting the same value again neither marks
                // the entity modified nor raises change events.
                if (this._SopInstanceId != value)
                {
                    this.ReportPropertyChanging("SopInstanceId");
                    // For value types SetValidValue returns the value unchanged; the call keeps
                    // every setter in the same shape.
                    this._SopInstanceId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SopInstanceId");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string PatientName
        {
            get
            {
                return this._PatientName;
            }
            set
            {
                if (this._PatientName != value)
                {
                    // ReportPropertyChanging must come before the assignment and
                    // ReportPropertyChanged after it, because the tracker captures the original
                    // value between the two calls.
                    this.ReportPropertyChanging("PatientName");
                    // Passing true to SetValidValue permits null, matching IsNullable = true; with
                    // false, a null string would throw a ConstraintException.
                    this._PatientName = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("PatientName");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string PatientId
        {
            get
            {
                return this._PatientId;
            }
            set
            {
                if (this._PatientId != value)
                {
                    this.ReportPropertyChanging("PatientId");
                    this._PatientId = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("PatientId");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public Nullable<DateTime> PatientsBirthdate
        {
            get
            {
                return this._PatientsBirthdate;
            }
            set
            {
                // The lifted comparison treats null to null as equal and skips it, while null to a
                // date or a date to null counts as a change.
                if (this._PatientsBirthdate != value)
                {
                    this.ReportPropertyChanging("PatientsBirthdate");
                    this._PatientsBirthdate = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PatientsBirthdate");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string StudyInstanceUid
        {
            get
            {
                return this._StudyInstanceUid;
            }
            set
            {
                if (this._StudyInstanceUid != value)
                {
                    this.ReportPropertyChanging("StudyInstanceUid");
                    this._StudyInstanceUid = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("StudyInstanceUid");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string StudyDescription
        {
            get
            {
                return this._StudyDescription;
            }
            set
            {
                if (this._StudyDescription != value)
                {
                    this.ReportPropertyChanging("StudyDescription");
                    this._StudyDescription = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("StudyDescription");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public Nullable<DateTime> StudyDate
        {
            get
            {
                return this._StudyDate;
            }
            set
            {
                if (this._StudyDate != value)
                {
                    this.ReportPropertyChanging("StudyDate");
                    this._StudyDate = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("StudyDate");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string SeriesInstanceUid
        {
            get
            {
                return this._SeriesInstanceUid;
            }
            set
            {
                if (this._SeriesInstanceUid != value)
                {
                    this.ReportPropertyChanging("SeriesInstanceUid");
                    this._SeriesInstanceUid = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("SeriesInstanceUid");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string SeriesDescription
        {
            get
            {
                return this._SeriesDescription;
            }
            set
            {
                if (this._SeriesDescription != value)
                {
                    this.ReportPropertyChanging("SeriesDescription");
                    this._SeriesDescription = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("SeriesDescription");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public Nullable<DateTime> SeriesDate
        {
            get
            {
                return this._SeriesDate;
            }
            set
            {
                if (this._SeriesDate != value)
                {
                    this.ReportPropertyChanging("SeriesDate");
                    this._SeriesDate = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SeriesDate");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string SopInstanceUid
        {
            get
            {
                return this._SopInstanceUid;
            }
            set
            {
                // String properties compare with ordinal equality, so a UID differing only in case
                // or trailing spaces is reported as a change.
                if (this._SopInstanceUid != value)
                {
                    this.ReportPropertyChanging("SopInstanceUid");
                    this._SopInstanceUid = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("SopInstanceUid");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public Nullable<DateTime> ReceivedOn
        {
            get
            {
                return this._ReceivedOn;
            }
            set
            {
                if (this._ReceivedOn != value)
                {
                    this.ReportPropertyChanging("ReceivedOn");
                    this._ReceivedOn = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ReceivedOn");
                }
            }
        }

        /// <summary>
        /// GetFullFilepath joins this value onto Order.ReceivedDataDirectory; if the value is a
        /// rooted path, Path.Combine returns it unchanged and the directory is ignored.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string FilePath
        {
            get
            {
                return this._FilePath;
            }
            set
            {
                if (this._FilePath != value)
                {
                    this.ReportPropertyChanging("FilePath");
                    this._FilePath = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("FilePath");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string ThumbnailPath
        {
            get
            {
                return this._ThumbnailPath;
            }
            set
            {
                if (this._ThumbnailPath != value)
                {
                    this.ReportPropertyChanging("ThumbnailPath");
                    this._ThumbnailPath = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("ThumbnailPath");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public Nullable<long> SizeOnDisk
        {
            get
            {
                return this._SizeOnDisk;
            }
            set
            {
                if (this._SizeOnDisk != value)
                {
                    this.ReportPropertyChanging("SizeOnDisk");
                    this._SizeOnDisk = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SizeOnDisk");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public Nullable<long> UncompressedSize
        {
            get
            {
                return this._UncompressedSize;
            }
            set
            {
                if (this._UncompressedSize != value)
                {
                    this.ReportPropertyChanging("UncompressedSize");
                    this._UncompressedSize = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("UncompressedSize");
                }
            }
        }

        /// <summary>
        /// Non-nullable flag that CreateSopInstance requires; an instance built with the plain
        /// constructor starts as false.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public bool IsArchiveData
        {
            get
            {
                return this._IsArchiveData;
            }
            set
            {
                if (this._IsArchiveData != value)
                {
                    this.ReportPropertyChanging("IsArchiveData");
                    this._IsArchiveData = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsArchiveData");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string Modality
        {
            get
            {
                return this._Modality;
            }
            set
            {
                if (this._Modality != value)
                {
                    this.ReportPropertyChanging("Modality");
                    this._Modality = StructuralObject.SetValidValue(value, true);
                    this.ReportPropertyChanged("Modality");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public System.DateTime CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                if (this._CreatedDate != value)
                {
                    this.ReportPropertyChanging("CreatedDate");
                    this._CreatedDate = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CreatedDate");
                }
            }
        }

        /// <summary>
        /// Nothing in this class refreshes LastModifiedDate when other properties change. It moves
        /// only when assigned, unlike Values, whose OnPropertyChanged override updates it.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public System.DateTime LastModifiedDate
        {
            get
            {
                return this._LastModifiedDate;
            }
            set
            {
                if (this._LastModifiedDate != value)
                {
                    this.ReportPropertyChanging("LastModifiedDate");
                    this._LastModifiedDate = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("LastModifiedDate");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public Nullable<int> InstanceNumber
        {
            get
            {
                return this._InstanceNumber;
            }
            set
            {
                if (this._InstanceNumber != value)
                {
                    this.ReportPropertyChanging("InstanceNumber");
                    this._InstanceNumber = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("InstanceNumber");
                }
            }
        }

        /// <summary>
        /// Storage location on the medium
        /// </summary>
        private string TempStorageLocation { get; set; }

        /// <summary>
        /// XmlIgnore and SoapIgnore keep the related Medium out of XML and SOAP serialization,
        /// while DataMember still includes it when the data contract serializer writes the entity.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_SopInstance_Medium", "Medium")]
        public Medium Medium
        {
            get
            {
                // Reads the reference's Value, which is null when no Medium is related or the
                // related entity has not been loaded into the reference.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Medium>("RobotManagerDataModel.FK_SopInstance_Medium", "Medium").Value;
            }
            // Assigning Value relates the given Medium, or removes the link for null, through
            // FK_SopInstance_Medium; when both entities are tracked, the relationship manager
            // updates the other end as well.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Medium>("RobotManagerDataModel.FK_SopInstance_Medium", "Medium").Value = value;
            }
        }

        /// <summary>
        /// Browsable(false) hides the raw EntityReference from property grids; it gives access to
        /// the load state of the Medium link and to loading it.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<Medium> MediumReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Medium>("RobotManagerDataModel.FK_SopInstance_Medium", "Medium");
            }
            set
            {
                // A null assignment is ignored and the existing reference stays. A non-null one
                // goes to InitializeRelatedReference, which lets a reference rebuilt during
                // deserialization be attached to this entity.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Medium>("RobotManagerDataModel.FK_SopInstance_Medium", "Medium", value);
                }
            }
        }

        /// <summary>
        /// The Order link is the one GetFullFilepath depends on to find the data directory.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_SopInstance_Order", "Order")]
        public Order Order
        {
            get
            {
                // Returns null when no order is related or the related order is not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Order>("RobotManagerDataModel.FK_SopInstance_Order", "Order").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Order>("RobotManagerDataModel.FK_SopInstance_Order", "Order").Value = value;
            }
        }

        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<Order> OrderReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Order>("RobotManagerDataModel.FK_SopInstance_Order", "Order");
            }
            set
            {
                // Same null-skipping rule as MediumReference: only a non-null reference replaces
                // the current one.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Order>("RobotManagerDataModel.FK_SopInstance_Order", "Order", value);
                }
            }
        }

        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_SopInstance_Client", "Client")]
        public Client Client
        {
            get
            {
                // Client follows the same pattern as Medium and Order, resolved through the
                // FK_SopInstance_Client association.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_SopInstance_Client", "Client").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_SopInstance_Client", "Client").Value = value;
            }
        }

        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<Client> ClientReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("RobotManagerDataModel.FK_SopInstance_Client", "Client");
            }
            set
            {
                // A null ClientReference assignment is ignored, as for the other reference
                // properties.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Client>("RobotManagerDataModel.FK_SopInstance_Client", "Client", value);
                }
            }
        }

        /// <summary>
        /// Both assignments go through the tracked setters. The two DateTime.Now reads are
        /// separate, so the two dates can differ by a few ticks.
        /// </summary>
        public SopInstance()
        {
            CreatedDate = DateTime.Now;
            LastModifiedDate = DateTime.Now;
        }

        /// <summary>
        /// Gets the fully qualified file path of the data instance
        /// </summary>
        /// <returns>Filepath to the instance file data</returns>
        public string GetFullFilepath()
        {
            // Without an Order there is no ReceivedDataDirectory to combine with, so an exception
            // is thrown rather than returning a partial path.
            if (Order == null)
            {
                throw new Exception("Failed to resolve fll path - order is not assigned.");
            }

            // Example: ReceivedDataDirectory "D:\Orders\42" and FilePath "img\1.dcm" give
            // "D:\Orders\42\img\1.dcm". A null directory or FilePath makes Path.Combine throw
            // ArgumentNullException.
            return Path.Combine(Order.ReceivedDataDirectory, FilePath);
        }

        /// <summary>
        /// Sets the temporary storage location.
        /// </summary>
        /// <param name="path">The path.</param>
        public void SetTempStorageLocation(string path)
        {
            // TempStorageLocation has neither EdmScalarProperty nor DataMember, so the path is not
            // mapped to a column and not carried by data contract serialization; it exists only on
            // this object.
            this.TempStorageLocation = path;
        }

        /// <summary>
        /// Gets the temp storage location.
        /// </summary>
        /// <returns></returns>
        public string GetTempStorageLocation()
        {
            // Returns null until SetTempStorageLocation has been called on this same object.
            return this.TempStorageLocation;
        }
    }
}
