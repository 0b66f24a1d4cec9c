using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Lanbero.RobotManager.Server.Entities {
    /// <summary>
    /// There are no comments for DatabaseVersion in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="RobotManagerDataModel", Name="DatabaseVersion")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class DatabaseVersion : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new DatabaseVersion object.
        /// </summary>
        /// <param name="version">Initial value of the Version property.</param>
        public static DatabaseVersion CreateDatabaseVersion(global::System.String version)
        {
            DatabaseVersion databaseVersion = new DatabaseVersion();
            databaseVersion.Version = version;
            return databaseVersion;
        }

        #endregion
        #region Primitive Properties
        /// <summary>
        /// There are no comments for Property Version in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String Version
        {
            get
            {
                return _Version;
            }
            set
            {
                if (_Version != value)
                {
                    OnVersionChanging(value);
                    ReportPropertyChanging("Version");
                    _Version = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Version");
                    OnVersionChanged();
                }
            }
        }
        private global::System.String _Version;
        partial void OnVersionChanging(global::System.String value);
        partial void OnVersionChanged();

        #endregion
    }
}
