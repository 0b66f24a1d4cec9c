/*
 * Maps the CoverFormat entity of RobotManagerDataModel onto an Entity Framework EntityObject. It
 * has six scalar columns, with CoverFormatId as the key, and five navigation collections to
 * AETitle, Client and Order rows. Every scalar setter runs the same sequence: equality check,
 * partial Changing hook, ReportPropertyChanging, validated assignment, ReportPropertyChanged and
 * partial Changed hook. Through that sequence the change tracker and the LastModifiedDate restamp
 * in the partial class see each real change. Navigation properties hold no fields and delegate to
 * the entity's RelationshipManager.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Lanbero.RobotManager.Server.Entities
{
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "RobotManagerDataModel", Name = "CoverFormat")]
    public partial class CoverFormat: EntityObject, ISupportsLastModifiedDate
    {
        /// <summary>
        /// Create a new CoverFormat object.
        /// </summary>
        /// <param name="coverFormatId">Initial value of CoverFormatId.</param>
        /// <param name="labelFilePath">Initial value of LabelFilePath.</param>
        /// <param name="description">Initial value of Description.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        /// <param name="lastModifiedDate">Initial value of LastModifiedDate.</param>
        /// <param name="fileExists">Initial value of FileExists.</param>
        public static CoverFormat CreateCoverFormat(int coverFormatId, string labelFilePath, string description, DateTime createdDate, DateTime lastModifiedDate, bool fileExists)
        {
            // LastModifiedDate must be assigned last: each earlier assignment that changes a value
            // restamps LastModifiedDate with the current time through the OnPropertyChanged
            // override, so setting it first would lose the passed-in value. Arguments equal to a
            // field's default, such as id 0 or fileExists false, fail the setter's equality check
            // and raise no change.
            return new CoverFormat
            {
                CoverFormatId = coverFormatId,
                LabelFilePath = labelFilePath,
                Description = description,
                CreatedDate = createdDate,
                FileExists = fileExists,
                LastModifiedDate = lastModifiedDate
            };
        }
        #region Simple Properties
        
        /// <summary>
        /// Entity key of the model; ReportPropertyChanging refuses a change to a key property once
        /// the entity is attached to a context, so set it only on new or detached instances.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int CoverFormatId
        {
            get
            {
                return _CoverFormatId;
            }
            set
            {
                // The equality guard makes writing the current value a no-op: no hooks run, no
                // change is reported and LastModifiedDate is not restamped.
                if (_CoverFormatId != value)
                {
                    // Partial hook that runs before tracking sees the change; if no part of the
                    // class implements it, the call is removed.
                    OnCoverFormatIdChanging(value);
                    // ReportPropertyChanging must come before the assignment so the change tracker
                    // can capture the original value before it is overwritten.
                    ReportPropertyChanging("CoverFormatId");
                    _CoverFormatId = StructuralObject.SetValidValue(value);
                    // Reports the change to the tracker and, through OnPropertyChanged, triggers
                    // the LastModifiedDate restamp in the partial class.
                    ReportPropertyChanged("CoverFormatId");
                    OnCoverFormatIdChanged();
                }
            }
        }
        /// <summary>
        /// Assigning the backing field directly bypasses change tracking and the LastModifiedDate
        /// restamp.
        /// </summary>
        private int _CoverFormatId;
        /// <summary>
        /// Optional partial hooks that another part of this partial class may implement to validate
        /// or react to the change.
        /// </summary>
        partial void OnCoverFormatIdChanging(int value);
        partial void OnCoverFormatIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string LabelFilePath
        {
            get
            {
                return _LabelFilePath;
            }
            set
            {
                // Plain string comparison, so a value that differs only in letter case counts as a
                // change.
                if (_LabelFilePath != value)
                {
                    OnLabelFilePathChanging(value);
                    ReportPropertyChanging("LabelFilePath");
                    // The false argument marks the column as non-nullable, so SetValidValue throws
                    // for null and the field keeps its old value.
                    _LabelFilePath = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("LabelFilePath");
                    OnLabelFilePathChanged();
                }
            }
        }
        private string _LabelFilePath;
        partial void OnLabelFilePathChanging(string value);
        partial void OnLabelFilePathChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description != value)
                {
                    OnDescriptionChanging(value);
                    ReportPropertyChanging("Description");
                    // Same non-null rule as LabelFilePath; Description also appears in ToString in
                    // the partial class.
                    _Description = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Description");
                    OnDescriptionChanged();
                }
            }
        }
        private string _Description;
        partial void OnDescriptionChanging(string value);
        partial void OnDescriptionChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                // CreatedDate is a non-nullable DateTime here, unlike Device's nullable one, and
                // the partial class never restamps it; only LastModifiedDate is restamped.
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
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime LastModifiedDate
        {
            get
            {
                return _LastModifiedDate;
            }
            set
            {
                // Writing LastModifiedDate also reports a change, but the partial class skips its
                // restamp for this name, which ends the chain after one step.
                if (_LastModifiedDate != value)
                {
                    OnLastModifiedDateChanging(value);
                    ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastModifiedDate");
                    OnLastModifiedDateChanged();
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;
        partial void OnLastModifiedDateChanging(global::System.DateTime value);
        partial void OnLastModifiedDateChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool FileExists
        {
            get
            {
                return _FileExists;
            }
            set
            {
                if (_FileExists != value)
                {
                    OnFileExistsChanging(value);
                    ReportPropertyChanging("FileExists");
                    // FileExists is only a stored flag; setting it does not touch the file at
                    // LabelFilePath.
                    _FileExists = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("FileExists");
                    OnFileExistsChanged();
                }
            }
        }
        private bool _FileExists;
        partial void OnFileExistsChanging(bool value);
        partial void OnFileExistsChanged();

        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// XmlIgnore and SoapIgnore keep this collection out of XML and SOAP serialization, while
        /// DataMember keeps it in the data contract, where IsReference=true on the class lets
        /// shared and cyclic references survive.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_CollectionMediumCover", "AETitle")]
        public EntityCollection<global::Lanbero.RobotManager.Server.Entities.AETitle> CollectionMediumAETitles
        {
            get
            {
                // There is no backing field: the RelationshipManager looks up the collection by
                // full relationship name and target role, and both strings must match the model
                // exactly.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lanbero.RobotManager.Server.Entities.AETitle>("RobotManagerDataModel.FK_AETitle_CollectionMediumCover", "AETitle");
            }
            set
            {
                // A null assignment is ignored rather than clearing the relation; a non-null
                // collection goes to InitializeRelatedCollection, which attaches it as this end of
                // the relationship.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lanbero.RobotManager.Server.Entities.AETitle>("RobotManagerDataModel.FK_AETitle_CollectionMediumCover", "AETitle", value);
                }
            }
        }
        
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_PatientMediumCover", "AETitle")]
        public EntityCollection<global::Lanbero.RobotManager.Server.Entities.AETitle> PatientMediumAETitles
        {
            get
            {
                // Same target type as CollectionMediumAETitles but a separate relationship, so the
                // two collections are tracked independently and an AETitle may appear in either,
                // both or neither.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lanbero.RobotManager.Server.Entities.AETitle>("RobotManagerDataModel.FK_AETitle_PatientMediumCover", "AETitle");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lanbero.RobotManager.Server.Entities.AETitle>("RobotManagerDataModel.FK_AETitle_PatientMediumCover", "AETitle", value);
                }
            }
        }
        
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_BackupMediumCover", "Client")]
        public EntityCollection<global::Lanbero.RobotManager.Server.Entities.Client> BackupMediumClients
        {
            get
            {
                // Clients reached through FK_Client_BackupMediumCover; this set is kept apart from
                // Clients below, which uses FK_Client_CoverFormat.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lanbero.RobotManager.Server.Entities.Client>("RobotManagerDataModel.FK_Client_BackupMediumCover", "Client");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lanbero.RobotManager.Server.Entities.Client>("RobotManagerDataModel.FK_Client_BackupMediumCover", "Client", value);
                }
            }
        }
        
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Order_CoverFormat", "Order")]
        public EntityCollection<global::Lanbero.RobotManager.Server.Entities.Order> Orders
        {
            get
            {
                // Orders related through FK_Order_CoverFormat, looked up the same way as the
                // collections above.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lanbero.RobotManager.Server.Entities.Order>("RobotManagerDataModel.FK_Order_CoverFormat", "Order");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lanbero.RobotManager.Server.Entities.Order>("RobotManagerDataModel.FK_Order_CoverFormat", "Order", value);
                }
            }
        }
        
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_CoverFormat", "Client")]
        public EntityCollection<global::Lanbero.RobotManager.Server.Entities.Client> Clients
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lanbero.RobotManager.Server.Entities.Client>("RobotManagerDataModel.FK_Client_CoverFormat", "Client");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lanbero.RobotManager.Server.Entities.Client>("RobotManagerDataModel.FK_Client_CoverFormat", "Client", value);
                }
            }
        }

        #endregion
    }
}
