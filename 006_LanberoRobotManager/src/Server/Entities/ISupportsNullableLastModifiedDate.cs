using System;

namespace Lanbero.RobotManager.Server.Entities
{
    /// <summary>
    /// Defines that an entity has a nullable LastModifiedDate property
    /// </summary>
    public interface ISupportsNullableLastModifiedDate
    {
        /// <summary>
        /// The point in time this entity was changed for the last time 
        /// </summary>
        Nullable<DateTime> LastModifiedDate { get; set; }
    }
}
