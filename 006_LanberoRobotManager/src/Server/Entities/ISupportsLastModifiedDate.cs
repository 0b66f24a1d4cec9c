using System;

namespace Lanbero.RobotManager.Server.Entities
{
    /// <summary>
    /// Defines that an entity has a LastModifiedDate property
    /// </summary>
    public interface ISupportsLastModifiedDate
    {
        /// <summary>
        /// The point in time this entity was changed for the last time 
        /// </summary>
        DateTime LastModifiedDate { get; set; }
    }
}
