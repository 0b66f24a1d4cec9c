/*
 * Defines the Entity Framework entity for a medium type: a key, a name, a description and two
 * timestamps, plus links to the Order and PortMapping entities that use it. Scalar setters skip
 * equal values and report changes to the change tracker, and the OnPropertyChanged override then
 * refreshes LastModifiedDate. ToString shows only the Name, and three flags classify the type by
 * testing whether Name contains a given word.
 */
using System;
using System.Linq;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Services;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Entity.Core.Objects;

namespace Lanbero.RobotManager.Server.Entities
{
    /// <summary>
    /// IsReference=true keeps object identity in DataContract serialization, so the Orders and
    /// PortMappings links can be serialized without repeating objects.
    /// </summary>
    [EdmEntityType(NamespaceName="RobotManagerDataModel", Name="MediumType")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public class MediumType : EntityObject, ISupportsLastModifiedDate
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new MediumType object.
        /// </summary>
        /// <param name="mediumTypeId">Initial value of the MediumTypeId property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="description">Initial value of the Description property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        public static MediumType CreateMediumType(global::System.Int32 mediumTypeId, global::System.String name, global::System.String description, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate)
        {
            // Each effective setter re-stamps LastModifiedDate, so that value is assigned last to
            // keep the caller's argument. Name and description must be non-null.
            MediumType mediumType = new MediumType();
            mediumType.MediumTypeId = mediumTypeId;
            mediumType.Name = name;
            mediumType.Description = description;
            mediumType.CreatedDate = createdDate;
            mediumType.LastModifiedDate = lastModifiedDate;
            return mediumType;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 MediumTypeId
        {
            get
            {
                return _MediumTypeId;
            }
            set
            {
                // An equal key returns early with no notification, which is the same rule every
                // setter here follows.
                if (_MediumTypeId != value)
                {
                    ReportPropertyChanging("MediumTypeId");
                    _MediumTypeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("MediumTypeId");
                }
            }
        }
        private global::System.Int32 _MediumTypeId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    ReportPropertyChanging("Name");
                    // The false argument makes Name required, so assigning null throws. The
                    // classification flags below depend on this value.
                    _Name = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Name");
                }
            }
        }
        private global::System.String _Name;
    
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
                    // Required like Name; a null description throws.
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
        public global::System.DateTime CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                // The OnPropertyChanged override never changes CreatedDate, so it keeps its value
                // unless assigned explicitly.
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
                // The change report from this setter comes back to OnPropertyChanged, where the
                // name check stops a loop.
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
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_Order_MediumType", "Order")]
        public EntityCollection<Order> Orders
        {
            get
            {
                // Orders that refer to this type through FK_Order_MediumType. Only a non-null
                // collection set below is attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Order>("RobotManagerDataModel.FK_Order_MediumType", "Order");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Order>("RobotManagerDataModel.FK_Order_MediumType", "Order", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("RobotManagerDataModel", "FK_PortMapping_MediumType", "PortMapping")]
        public EntityCollection<PortMapping> PortMappings
        {
            get
            {
                // PortMapping entities that refer to this type through FK_PortMapping_MediumType;
                // a null collection passed to the setter is ignored.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PortMapping>("RobotManagerDataModel.FK_PortMapping_MediumType", "PortMapping");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PortMapping>("RobotManagerDataModel.FK_PortMapping_MediumType", "PortMapping", value);
                }
            }
        }

        #endregion

        #region Construction
        /// <summary>
        /// Setting CreatedDate already stamps LastModifiedDate through the override, and the next
        /// line sets it again, so both start at about construction time.
        /// </summary>
        public MediumType()
        {
            CreatedDate = DateTime.Now;
            LastModifiedDate = DateTime.Now;
        }
        #endregion

        #region Methods
        /// <summary>
        /// After the base call raises PropertyChanged, any property other than LastModifiedDate
        /// refreshes the timestamp with local time.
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
            // A null Name formats as an empty string.
            return string.Format("{0}", Name);
        }
        #endregion

        #region Consts and well-known MediumTypes
        /// <summary>
        /// Lowercases Name with the current culture and checks for a substring, so "Patient CD"
        /// counts. The three flags are independent: a Name such as "Backup collection" sets both
        /// IsBackupMedium and IsCollectionMedium, and a Name with none of the words sets none. Name
        /// must already be set, because ToLower is called on it directly.
        /// </summary>
        public bool IsPatientMedium
        {
            get
            {
                return Name.ToLower().Contains("patient");
            }
        }
        /// <summary>
        /// Same substring rule, testing for "collection".
        /// </summary>
        public bool IsCollectionMedium
        {
            get
            {
                return Name.ToLower().Contains("collection");
            }
        }

        /// <summary>
        /// Same substring rule, testing for "backup".
        /// </summary>
        public bool IsBackupMedium
        {
            get
            {
                return Name.ToLower().Contains("backup");
            }
                
        }

        #endregion
        
    }
}
