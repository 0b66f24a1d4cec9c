/*
 * Maps the Device entity of RobotManagerDataModel onto an Entity Framework EntityObject. It has
 * the key DeviceId, the text fields Type, Description and Brandtype, a binary Image, the flags
 * IsSelected and IsVisible, a nullable CreatedDate, LastModifiedDate, and the DeviceBins
 * collection. Scalar setters share one sequence: equality check, Changing hook,
 * ReportPropertyChanging, validated assignment, ReportPropertyChanged and Changed hook. The
 * reported change drives the LastModifiedDate restamp in the partial class. Image compares array
 * contents instead of references.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Lanbero.RobotManager.Server.Entities
{
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "RobotManagerDataModel", Name = "Device")]
    public partial class Device : EntityObject, ISupportsLastModifiedDate
    {
        /// <summary>
        /// Create a new Device object.
        /// </summary>
        /// <param name="deviceId">Initial value of DeviceId.</param>
        /// <param name="type">Initial value of Type.</param>
        /// <param name="description">Initial value of Description.</param>
        /// <param name="image">Initial value of Image.</param>
        /// <param name="isSelected">Initial value of IsSelected.</param>
        /// <param name="lastModifiedDate">Initial value of LastModifiedDate.</param>
        /// <param name="brandtype">Initial value of Brandtype.</param>
        /// <param name="isVisible">Initial value of IsVisible.</param>
        public static Device CreateDevice(int deviceId, string type, string description, byte[] image, bool isSelected, global::System.DateTime lastModifiedDate, string brandtype, bool isVisible)
        {
            // CreatedDate is not a parameter, so the constructor's current-time stamp stays.
            // LastModifiedDate must stay last, because each earlier value that differs from its
            // default restamps it with now. For example, a past lastModifiedDate passed in
            // survives only because it is assigned after the other fields.
            return new Device
            {
                DeviceId = deviceId,
                Type = type,
                Description = description,
                Image = image,
                IsSelected = isSelected,
                Brandtype = brandtype,
                IsVisible = isVisible,
                LastModifiedDate = lastModifiedDate
            };
        }

        #region Simple Properties
        
        /// <summary>
        /// Entity key, as on CoverFormat; the equality guard below makes rewriting the same id a
        /// no-op.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int DeviceId
        {
            get
            {
                return _DeviceId;
            }
            set
            {
                if (_DeviceId != value)
                {
                    OnDeviceIdChanging(value);
                    // Reported before the assignment so the tracker can take the original value.
                    ReportPropertyChanging("DeviceId");
                    _DeviceId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DeviceId");
                    OnDeviceIdChanged();
                }
            }
        }
        private int _DeviceId;
        partial void OnDeviceIdChanging(int value);
        partial void OnDeviceIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                if (_Type != value)
                {
                    OnTypeChanging(value);
                    ReportPropertyChanging("Type");
                    // The false argument means non-nullable: SetValidValue throws for null, so
                    // null cannot be stored through this setter.
                    _Type = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Type");
                    OnTypeChanged();
                }
            }
        }
        private string _Type;
        partial void OnTypeChanging(string value);
        partial void OnTypeChanged();
        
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
        public byte[] Image
        {
            get
            {
                return StructuralObject.GetValidValue(_Image);
            }
            set
            {
                // BinaryEquals compares bytes, so assigning a different array with identical
                // contents is not a change and does not restamp LastModifiedDate; a plain != would
                // compare references.
                if (!StructuralObject.BinaryEquals(_Image, value))
                {
                    OnImageChanging(value);
                    ReportPropertyChanging("Image");
                    // Non-nullable like the strings: SetValidValue rejects a null image.
                    _Image = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Image");
                    OnImageChanged();
                }
            }
        }
        private byte[] _Image;
        partial void OnImageChanging(byte[] value);
        partial void OnImageChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // IsSelected and IsVisible are plain flags, and toggling either still counts as a
                // modification that restamps LastModifiedDate.
                if (_IsSelected != value)
                {
                    OnIsSelectedChanging(value);
                    ReportPropertyChanging("IsSelected");
                    _IsSelected = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("IsSelected");
                    OnIsSelectedChanged();
                }
            }
        }
        private bool _IsSelected;
        partial void OnIsSelectedChanging(bool value);
        partial void OnIsSelectedChanged();
        
        /// <summary>
        /// CreatedDate is the only nullable scalar here (IsNullable=true), so null is a legal value
        /// and stored rows may leave the column empty.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                // Lifted comparison on Nullable<DateTime>: null against null is equal and skipped,
                // while null against a date is a change.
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
        private Nullable<global::System.DateTime> _CreatedDate;
        partial void OnCreatedDateChanging(Nullable<global::System.DateTime> value);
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
                // Setting this reports a change like any other property, but the partial class's
                // override skips the restamp for this name, which stops the loop.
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
        public string Brandtype
        {
            get
            {
                return _Brandtype;
            }
            set
            {
                if (_Brandtype != value)
                {
                    OnBrandtypeChanging(value);
                    ReportPropertyChanging("Brandtype");
                    // Same non-null rule as Type.
                    _Brandtype = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Brandtype");
                    OnBrandtypeChanged();
                }
            }
        }
        private string _Brandtype;
        partial void OnBrandtypeChanging(string value);
        partial void OnBrandtypeChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }
            set
            {
                if (_IsVisible != value)
                {
                    OnIsVisibleChanging(value);
                    ReportPropertyChanging("IsVisible");
                    _IsVisible = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("IsVisible");
                    OnIsVisibleChanged();
                }
            }
        }
        private bool _IsVisible;
        partial void OnIsVisibleChanging(bool value);
        partial void OnIsVisibleChanged();

        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// Serialized through the data contract but not through XML or SOAP; the accessors have no
        /// field and go through the RelationshipManager using relationship FK_DeviceBin_Device and
        /// role DeviceBin.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_DeviceBin_Device", "DeviceBin")]
        public EntityCollection<global::Lanbero.RobotManager.Server.Entities.DeviceBin> DeviceBins
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lanbero.RobotManager.Server.Entities.DeviceBin>("RobotManagerDataModel.FK_DeviceBin_Device", "DeviceBin");
            }
            set
            {
                // Null is ignored, so assigning null never detaches existing bins; a non-null
                // collection is passed to InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lanbero.RobotManager.Server.Entities.DeviceBin>("RobotManagerDataModel.FK_DeviceBin_Device", "DeviceBin", value);
                }
            }
        }

        #endregion
    }
}
