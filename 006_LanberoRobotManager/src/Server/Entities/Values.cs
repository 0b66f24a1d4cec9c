/*
 * Maps one name/value row of the RobotManagerDataModel onto a change-tracked Entity Framework
 * entity that can be serialized through its data contract. Each setter reports a change only when
 * the value differs. The OnPropertyChanged override then stamps LastModifiedDate with the current
 * time after any other property changes, so callers never maintain that date by hand.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

using Lanbero.RobotDevice;

using log4net;

namespace Lanbero.RobotManager.Server.Entities
{
    /// <summary>
    /// IsReference = true makes the data contract serializer write shared instances once and refer
    /// back to them by id.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "RobotManagerDataModel", Name = "Values")]
    public class Values : EntityObject, ISupportsLastModifiedDate
    {
        private int _ValueId;
        private string _Name;
        private string _Value;
        private DateTime _CreatedDate;
        private DateTime _LastModifiedDate;

        /// <summary>
        /// Create a new Values object.
        /// </summary>
        public static Values CreateValues(int valueId, string name, DateTime createdDate, DateTime lastModifiedDate)
        {
                // Assignment order matters here. Setting ValueId, Name and CreatedDate each stamps
                // LastModifiedDate with DateTime.Now, and the last assignment then overwrites that
                // with the passed lastModifiedDate, so the caller's value survives.
                return new Values() { ValueId = valueId, Name = name, CreatedDate = createdDate, LastModifiedDate = lastModifiedDate };
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMember()]
        public int ValueId
        {
            get
            {
                return _ValueId;
            }
            set
            {
                // Equal assignments are skipped, so neither change events nor a new
                // LastModifiedDate are produced.
                if (_ValueId != value)
                {
                    ReportPropertyChanging("ValueId");
                    _ValueId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ValueId");
                }
            }
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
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
                    ReportPropertyChanging("Name");
                    // Passing false to SetValidValue makes a null Name throw a
                    // ConstraintException, matching IsNullable = false.
                    _Name = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Name");
                }
            }
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                if (_Value != value)
                {
                    ReportPropertyChanging("Value");
                    _Value = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Value");
                }
            }
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public DateTime CreatedDate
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
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public DateTime LastModifiedDate
        {
            get
            {
                return _LastModifiedDate;
            }
            set
            {
                if (_LastModifiedDate != value)
                {
                    ReportPropertyChanging("LastModifiedDate");
                    _LastModifiedDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastModifiedDate");
                }
            }
        }

        /// <summary>
        /// Provides a single point of last modified date.
        /// </summary>
        protected override void OnPropertyChanged(String property)
        {
            // Calling the base first raises PropertyChanged for the original property before the
            // timestamp is updated.
            base.OnPropertyChanged(property);

            // LastModifiedDate is an infinite recursion otherwise
            if (property != "LastModifiedDate")
            {
                // Goes through the LastModifiedDate setter, which raises its own change and
                // re-enters this method with "LastModifiedDate", where the guard stops. If
                // DateTime.Now equals the stored value, the setter does nothing.
                LastModifiedDate = DateTime.Now;
            }
        }
    }
}
