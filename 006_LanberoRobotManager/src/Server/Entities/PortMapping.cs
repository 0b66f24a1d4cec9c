/*
 * Entity Framework entity for a port mapping row: an integer key, a port number, created and
 * last-modified timestamps, and a link to a MediumType entity. Each scalar setter runs only when
 * the value differs. It then calls a partial "changing" hook, reports the change to the tracker,
 * stores the value, reports it as changed and calls a partial "changed" hook. The
 * OnPropertyChanged override stamps LastModifiedDate with the current local time whenever any
 * other tracked property changes. The factory method and the navigation properties go through the
 * same setters and relationship manager.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lanbero.RobotManager.Server.Entities
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="RobotManagerDataModel", Name="PortMapping")]
    public partial class PortMapping : EntityObject, ISupportsLastModifiedDate
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new PortMapping object.
        /// </summary>
        /// <param name="portMappingId">Initial value of the PortMappingId property.</param>
        /// <param name="port">Initial value of the Port property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        public static PortMapping CreatePortMapping(global::System.Int32 portMappingId, global::System.Int32 port, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate)
        {
            // The entity is built detached and filled through the public setters, so the hooks and
            // the timestamp override run for every assignment.
            PortMapping portMapping = new PortMapping();
            portMapping.PortMappingId = portMappingId;
            portMapping.Port = port;
            portMapping.CreatedDate = createdDate;
            // This assignment has to come last because each earlier one restamps LastModifiedDate
            // with Now through OnPropertyChanged. For example, CreatePortMapping(1, 8080, c, m)
            // ends with LastModifiedDate equal to m only because m is written after the other
            // three.
            portMapping.LastModifiedDate = lastModifiedDate;
            return portMapping;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 PortMappingId
        {
            get
            {
                return _PortMappingId;
            }
            set
            {
                // When the value is equal, nothing happens: no hooks run, no change is reported
                // and LastModifiedDate is not restamped.
                if (_PortMappingId != value)
                {
                    OnPortMappingIdChanging(value);
                    // Changing is reported before the field is written and Changed after it, so
                    // the tracker sees the old value and then the new one.
                    ReportPropertyChanging("PortMappingId");
                    _PortMappingId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PortMappingId");
                    OnPortMappingIdChanged();
                }
            }
        }
        private global::System.Int32 _PortMappingId;
        partial void OnPortMappingIdChanging(global::System.Int32 value);
        partial void OnPortMappingIdChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 Port
        {
            get
            {
                return _Port;
            }
            set
            {
                if (_Port != value)
                {
                    OnPortChanging(value);
                    ReportPropertyChanging("Port");
                    // No range check is made on the port here, so any Int32, including zero or a
                    // negative number, is stored.
                    _Port = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Port");
                    OnPortChanged();
                }
            }
        }
        private global::System.Int32 _Port;
        partial void OnPortChanging(global::System.Int32 value);
        partial void OnPortChanged();
        
        /// <summary>
        /// The date and time the entity was created.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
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
                    OnCreatedDateChanging(value);
                    ReportPropertyChanging("CreatedDate");
                    _CreatedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CreatedDate");
                    OnCreatedDateChanged();
                }
            }
        }
        private global::System.DateTime _CreatedDate;
        partial void OnCreatedDateChanging(global::System.DateTime value);
        partial void OnCreatedDateChanged();
        
        /// <summary>
        /// The date and time the entity was last modified.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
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
                    OnLastModifiedDateChanging(value);
                    ReportPropertyChanging("LastModifiedDate");
                    // This report reaches OnPropertyChanged, which skips restamping for this
                    // property name.
                    _LastModifiedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastModifiedDate");
                    OnLastModifiedDateChanged();
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;
        partial void OnLastModifiedDateChanging(global::System.DateTime value);
        partial void OnLastModifiedDateChanged();
        #endregion
        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_PortMapping_MediumType", "MediumType")]
        [XmlIgnore]
        [SoapIgnore]
        public Lanbero.RobotManager.Server.Entities.MediumType MediumType
        {
            get
            {
                // The related MediumType is read through the FK_PortMapping_MediumType
                // association. Assigning Value in the setter changes the relationship rather than
                // a field on this class.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Lanbero.RobotManager.Server.Entities.MediumType>("RobotManagerDataModel.FK_PortMapping_MediumType", "MediumType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Lanbero.RobotManager.Server.Entities.MediumType>("RobotManagerDataModel.FK_PortMapping_MediumType", "MediumType").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<Lanbero.RobotManager.Server.Entities.MediumType> MediumTypeReference
        {
            get
            {
                // Returns the same reference object that the MediumType property reads and writes,
                // so both views always agree.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Lanbero.RobotManager.Server.Entities.MediumType>("RobotManagerDataModel.FK_PortMapping_MediumType", "MediumType");
            }
            set
            {
                // A null assignment is ignored, and the existing reference stays in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Lanbero.RobotManager.Server.Entities.MediumType>("RobotManagerDataModel.FK_PortMapping_MediumType", "MediumType", value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs for each change reported by the setters, after the base notification, and also
        /// keeps the modified date current for the change tracker.
        /// </summary>
        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);

            // Without this guard, stamping LastModifiedDate would report another change and
            // re-enter this method through its own setter.
            if (property != "LastModifiedDate")
            {
                // The stamp uses local time, not UTC, and goes through the setter so that the new
                // timestamp is itself tracked as a change.
                this.LastModifiedDate = System.DateTime.Now;
            }
        }
    
    }

    #endregion

    
}
