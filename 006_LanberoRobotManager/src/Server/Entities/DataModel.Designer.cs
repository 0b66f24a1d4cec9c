#pragma warning disable 1591

using System;

namespace Lanbero.RobotManager.Server.Entities {
    /// <summary>
    /// There are no comments for RobotManagerDataModel.DeviceBin in the schema.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RobotManagerDataModel", Name="DeviceBin")]
    public class DeviceBin : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject, ISupportsLastModifiedDate
    {
        #region Primitive Properties
    
        /// <summary>
        /// There are no comments for Property DeviceBinId in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int DeviceBinId
        {
            get
            {
                return _DeviceBinId;
            }
            set
            {
                if (_DeviceBinId != value)
                {
                    this.ReportPropertyChanging("DeviceBinId");
                    _DeviceBinId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DeviceBinId");
                }
            }
        }
        private int _DeviceBinId;
    
        /// <summary>
        /// There are no comments for Property IsInput in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsInput
        {
            get
            {
                return _IsInput;
            }
            set
            {
                if (_IsInput != value)
                {
                    this.ReportPropertyChanging("IsInput");
                    _IsInput = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsInput");
                }
            }
        }
        private bool _IsInput;
    
        /// <summary>
        /// There are no comments for Property IsOutput in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsOutput
        {
            get
            {
                return _IsOutput;
            }
            set
            {
                if (_IsOutput != value)
                {
                    this.ReportPropertyChanging("IsOutput");
                    _IsOutput = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsOutput");
                }
            }
        }
        private bool _IsOutput;
    
        /// <summary>
        /// There are no comments for Property BinNumber in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int BinNumber
        {
            get
            {
                return _BinNumber;
            }
            set
            {
                if (_BinNumber != value)
                {
                    this.ReportPropertyChanging("BinNumber");
                    _BinNumber = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("BinNumber");
                }
            }
        }
        private int _BinNumber;
    
        /// <summary>
        /// There are no comments for Property IsCurrentRoleOutput in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCurrentRoleOutput
        {
            get
            {
                return _IsCurrentRoleOutput;
            }
            set
            {
                if (_IsCurrentRoleOutput != value)
                {
                    this.ReportPropertyChanging("IsCurrentRoleOutput");
                    _IsCurrentRoleOutput = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsCurrentRoleOutput");
                }
            }
        }
        private bool _IsCurrentRoleOutput;
    
        /// <summary>
        /// There are no comments for Property Description in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("Description");
                    _Description = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("Description");
                }
            }
        }
        private string _Description = "<enter Description>";
    
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("CreatedDate");
                    _CreatedDate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CreatedDate");
                }
            }
        }
        private global::System.DateTime _CreatedDate;
    
        /// <summary>
        /// There are no comments for Property LastModifiedDate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("LastModifiedDate");
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;

        #endregion


        #region Infrastructure

        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if(property != "LastModifiedDate")
            {
                LastModifiedDate = DateTime.Now;
            }
        }

        #endregion


        #region Navigation Properties
    
        /// <summary>
        /// There are no comments for Device in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_DeviceBin_Device", "Device")]
        public Device Device
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("RobotManagerDataModel.FK_DeviceBin_Device", "Device").Value;
            }
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("RobotManagerDataModel.FK_DeviceBin_Device", "Device").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Device in the schema.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<Device> DeviceReference
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("RobotManagerDataModel.FK_DeviceBin_Device", "Device");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Device>("RobotManagerDataModel.FK_DeviceBin_Device", "Device", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for LoadedMediaSizeType in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_DeviceBin_MediaSizeType", "MediaSizeType")]
        public MediaSizeType LoadedMediaSizeType
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_DeviceBin_MediaSizeType", "MediaSizeType").Value;
            }
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_DeviceBin_MediaSizeType", "MediaSizeType").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for LoadedMediaSizeType in the schema.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<MediaSizeType> LoadedMediaSizeTypeReference
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_DeviceBin_MediaSizeType", "MediaSizeType");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MediaSizeType>("RobotManagerDataModel.FK_DeviceBin_MediaSizeType", "MediaSizeType", value);
                }
            }
        }

        #endregion

        #region constructors

        public DeviceBin()
        {
            CreatedDate = DateTime.Now;
            LastModifiedDate = DateTime.Now;
        }

        #endregion

        #region Printing

        public override string ToString()
        {
            return String.Format("Device: {0}  Bin#: {1} {2} - {3} ",
                Device,
                BinNumber,
                Description,
                IsCurrentRoleOutput ? "Output" : "Input"); 
        }

        #endregion
    
        #region Factory Method
    
        /// <summary>
        /// Create a new DeviceBin object.
        /// </summary>
        /// <param name="deviceBinId">Initial value of the DeviceBinId property.</param>
        /// <param name="isInput">Initial value of the IsInput property.</param>
        /// <param name="isOutput">Initial value of the IsOutput property.</param>
        /// <param name="binNumber">Initial value of the BinNumber property.</param>
        /// <param name="isCurrentRoleOutput">Initial value of the IsCurrentRoleOutput property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        public static DeviceBin CreateDeviceBin(int deviceBinId, bool isInput, bool isOutput, int binNumber, bool isCurrentRoleOutput, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate)
        {
            DeviceBin deviceBin = new DeviceBin();
            deviceBin.DeviceBinId = deviceBinId;
            deviceBin.IsInput = isInput;
            deviceBin.IsOutput = isOutput;
            deviceBin.BinNumber = binNumber;
            deviceBin.IsCurrentRoleOutput = isCurrentRoleOutput;
            deviceBin.CreatedDate = createdDate;
            deviceBin.LastModifiedDate = lastModifiedDate;
            return deviceBin;
        }

        #endregion
    
    }
    
    /// <summary>
    /// There are no comments for RobotManagerDataModel.Password in the schema.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RobotManagerDataModel", Name="Password")]
    public class Password : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject, ISupportsLastModifiedDate
    {
        #region Primitive Properties
    
        /// <summary>
        /// There are no comments for Property PasswordID in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PasswordID
        {
            get
            {
                return _PasswordID;
            }
            set
            {
                if (_PasswordID != value)
                {
                    this.ReportPropertyChanging("PasswordID");
                    _PasswordID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PasswordID");
                }
            }
        }
        private int _PasswordID;
    
        /// <summary>
        /// There are no comments for Property PatientName in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("PatientName");
                    _PatientName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("PatientName");
                }
            }
        }
        private string _PatientName;
    
        /// <summary>
        /// There are no comments for Property DateOfBirth in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime DateOfBirth
        {
            get
            {
                return _DateOfBirth;
            }
            set
            {
                if (_DateOfBirth != value)
                {
                    this.ReportPropertyChanging("DateOfBirth");
                    _DateOfBirth = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DateOfBirth");
                }
            }
        }
        private global::System.DateTime _DateOfBirth;
    
        /// <summary>
        /// There are no comments for Property PatientID in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PatientID
        {
            get
            {
                return _PatientID;
            }
            set
            {
                if (_PatientID != value)
                {
                    this.ReportPropertyChanging("PatientID");
                    _PatientID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("PatientID");
                }
            }
        }
        private string _PatientID;
    
        /// <summary>
        /// There are no comments for Property ThePassword in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ThePassword
        {
            get
            {
                return _ThePassword;
            }
            set
            {
                if (_ThePassword != value)
                {
                    this.ReportPropertyChanging("ThePassword");
                    _ThePassword = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("ThePassword");
                }
            }
        }
        private string _ThePassword;
    
        /// <summary>
        /// There are no comments for Property OrderID in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int OrderID
        {
            get
            {
                return _OrderID;
            }
            set
            {
                if (_OrderID != value)
                {
                    this.ReportPropertyChanging("OrderID");
                    _OrderID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("OrderID");
                }
            }
        }
        private int _OrderID;
    
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("CreatedDate");
                    _CreatedDate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CreatedDate");
                }
            }
        }
        private global::System.DateTime _CreatedDate;
    
        /// <summary>
        /// There are no comments for Property LastModifiedDate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("LastModifiedDate");
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;
    
        /// <summary>
        /// There are no comments for Property OrderIdentifier in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string OrderIdentifier
        {
            get
            {
                return _OrderIdentifier;
            }
            set
            {
                if (_OrderIdentifier != value)
                {
                    this.ReportPropertyChanging("OrderIdentifier");
                    _OrderIdentifier = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("OrderIdentifier");
                }
            }
        }
        private string _OrderIdentifier;

        #endregion


        #region Infrastructure

        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if(property != "LastModifiedDate")
            {
                LastModifiedDate = DateTime.Now;
            }
        }

        #endregion


        #region Navigation Properties
    

        #endregion

        #region constructors

        public Password()
        {
        }

        #endregion

        #region Factory Method
    
        /// <summary>
        /// Create a new Password object.
        /// </summary>
        /// <param name="passwordID">Initial value of the PasswordID property.</param>
        /// <param name="patientName">Initial value of the PatientName property.</param>
        /// <param name="dateOfBirth">Initial value of the DateOfBirth property.</param>
        /// <param name="patientID">Initial value of the PatientID property.</param>
        /// <param name="thePassword">Initial value of the ThePassword property.</param>
        /// <param name="orderID">Initial value of the OrderID property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        /// <param name="orderIdentifier">Initial value of the OrderIdentifier property.</param>
        public static Password CreatePassword(int passwordID, string patientName, global::System.DateTime dateOfBirth, string patientID, string thePassword, int orderID, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate, string orderIdentifier)
        {
            Password password = new Password();
            password.PasswordID = passwordID;
            password.PatientName = patientName;
            password.DateOfBirth = dateOfBirth;
            password.PatientID = patientID;
            password.ThePassword = thePassword;
            password.OrderID = orderID;
            password.CreatedDate = createdDate;
            password.OrderIdentifier = orderIdentifier;
            password.LastModifiedDate = lastModifiedDate;
            return password;
        }

        #endregion
    
    }
    
    /// <summary>
    /// There are no comments for RobotManagerDataModel.PasswordPrinter in the schema.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RobotManagerDataModel", Name="PasswordPrinter")]
    public class PasswordPrinter : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject, ISupportsLastModifiedDate
    {
        #region Primitive Properties
    
        /// <summary>
        /// There are no comments for Property PasswordPrinterId in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PasswordPrinterId
        {
            get
            {
                return _PasswordPrinterId;
            }
            set
            {
                if (_PasswordPrinterId != value)
                {
                    this.ReportPropertyChanging("PasswordPrinterId");
                    _PasswordPrinterId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PasswordPrinterId");
                }
            }
        }
        private int _PasswordPrinterId;
    
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    this.ReportPropertyChanging("Name");
                    _Name = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("Name");
                }
            }
        }
        private string _Name;
    
        /// <summary>
        /// There are no comments for Property IsSelected in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    this.ReportPropertyChanging("IsSelected");
                    _IsSelected = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsSelected");
                }
            }
        }
        private bool _IsSelected;
    
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("CreatedDate");
                    _CreatedDate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CreatedDate");
                }
            }
        }
        private global::System.DateTime _CreatedDate;
    
        /// <summary>
        /// There are no comments for Property LastModifiedDate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("LastModifiedDate");
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;

        #endregion


        #region Infrastructure

        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if(property != "LastModifiedDate")
            {
                LastModifiedDate = DateTime.Now;
            }
        }

        #endregion


        #region Navigation Properties
    
        #endregion

        #region constructors

        public PasswordPrinter()
        {
        }

        #endregion
        #region Factory Method
    
        /// <summary>
        /// Create a new PasswordPrinter object.
        /// </summary>
        /// <param name="passwordPrinterId">Initial value of the PasswordPrinterId property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="isSelected">Initial value of the IsSelected property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        public static PasswordPrinter CreatePasswordPrinter(int passwordPrinterId, string name, bool isSelected, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate)
        {
            PasswordPrinter passwordPrinter = new PasswordPrinter();
            passwordPrinter.PasswordPrinterId = passwordPrinterId;
            passwordPrinter.Name = name;
            passwordPrinter.IsSelected = isSelected;
            passwordPrinter.CreatedDate = createdDate;
            passwordPrinter.LastModifiedDate = lastModifiedDate;
            return passwordPrinter;
        }

        #endregion
    
    }
    
    /// <summary>
    /// There are no comments for RobotManagerDataModel.PasswordPrintoutLabel in the schema.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RobotManagerDataModel", Name="PasswordPrintoutLabel")]
    public class PasswordPrintoutLabel : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject, ISupportsLastModifiedDate
    {
        #region Primitive Properties
    
        /// <summary>
        /// There are no comments for Property PasswordPrintoutLabelId in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PasswordPrintoutLabelId
        {
            get
            {
                return _PasswordPrintoutLabelId;
            }
            set
            {
                if (_PasswordPrintoutLabelId != value)
                {
                    this.ReportPropertyChanging("PasswordPrintoutLabelId");
                    _PasswordPrintoutLabelId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PasswordPrintoutLabelId");
                }
            }
        }
        private int _PasswordPrintoutLabelId;
    
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("CreatedDate");
                    _CreatedDate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("CreatedDate");
                }
            }
        }
        private global::System.DateTime _CreatedDate;
    
        /// <summary>
        /// There are no comments for Property LastModifiedDate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("LastModifiedDate");
                }
            }
        }
        private global::System.DateTime _LastModifiedDate;
    
        /// <summary>
        /// There are no comments for Property LabelFilePath in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelFilePath
        {
            get
            {
                return _LabelFilePath;
            }
            set
            {
                if (_LabelFilePath != value)
                {
                    this.ReportPropertyChanging("LabelFilePath");
                    _LabelFilePath = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("LabelFilePath");
                }
            }
        }
        private string _LabelFilePath;
    
        /// <summary>
        /// There are no comments for Property Description in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("Description");
                    _Description = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("Description");
                }
            }
        }
        private string _Description;
    
        /// <summary>
        /// There are no comments for Property FileExists in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("FileExists");
                    _FileExists = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("FileExists");
                }
            }
        }
        private bool _FileExists;

        #endregion


        #region Infrastructure

        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if(property != "LastModifiedDate")
            {
                LastModifiedDate = DateTime.Now;
            }
        }

        #endregion


        #region Navigation Properties
    
        /// <summary>
        /// There are no comments for CollectionMediumAETitles in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_CollectionPPL", "AETitle")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<AETitle> CollectionMediumAETitles
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_CollectionPPL", "AETitle");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_CollectionPPL", "AETitle", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for PatientMediumAETitles in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_AETitle_PatientPPL", "AETitle")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<AETitle> PatientMediumAETitles
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_PatientPPL", "AETitle");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AETitle>("RobotManagerDataModel.FK_AETitle_PatientPPL", "AETitle", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for BackupMediumClients in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_BackupMediumPPL", "Client")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Client> BackupMediumClients
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Client>("RobotManagerDataModel.FK_Client_BackupMediumPPL", "Client");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Client>("RobotManagerDataModel.FK_Client_BackupMediumPPL", "Client", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for Clients in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Client_MediumPPL", "Client")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Client> Clients
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Client>("RobotManagerDataModel.FK_Client_MediumPPL", "Client");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Client>("RobotManagerDataModel.FK_Client_MediumPPL", "Client", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for Orders in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RobotManagerDataModel", "FK_Order_PasswordPrintoutLabel", "Order")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Order> Orders
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Order>("RobotManagerDataModel.FK_Order_PasswordPrintoutLabel", "Order");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Order>("RobotManagerDataModel.FK_Order_PasswordPrintoutLabel", "Order", value);
                }
            }
        }

        #endregion

        #region constructors

        public PasswordPrintoutLabel()
        {
        }

        #endregion

        #region Factory Method
    
        /// <summary>
        /// Create a new PasswordPrintoutLabel object.
        /// </summary>
        /// <param name="passwordPrintoutLabelId">Initial value of the PasswordPrintoutLabelId property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        /// <param name="labelFilePath">Initial value of the LabelFilePath property.</param>
        /// <param name="description">Initial value of the Description property.</param>
        /// <param name="fileExists">Initial value of the FileExists property.</param>
        public static PasswordPrintoutLabel CreatePasswordPrintoutLabel(int passwordPrintoutLabelId, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate, string labelFilePath, string description, bool fileExists)
        {
            PasswordPrintoutLabel passwordPrintoutLabel = new PasswordPrintoutLabel();
            passwordPrintoutLabel.PasswordPrintoutLabelId = passwordPrintoutLabelId;
            passwordPrintoutLabel.CreatedDate = createdDate;
            passwordPrintoutLabel.LabelFilePath = labelFilePath;
            passwordPrintoutLabel.Description = description;
            passwordPrintoutLabel.FileExists = fileExists;
            passwordPrintoutLabel.LastModifiedDate = lastModifiedDate;
            return passwordPrintoutLabel;
        }

        #endregion
    
    }
}

#pragma warning restore 1591
