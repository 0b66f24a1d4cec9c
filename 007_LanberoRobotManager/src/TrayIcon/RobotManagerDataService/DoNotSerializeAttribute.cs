using System;

namespace Lanbero.RobotManager.TrayIcon.RobotManagerDataService
{
    /// <summary>
    /// This attribute must be applied to any member (property or field) in an TrayIcon RobotManagerDataService entity,
    /// complex type, or resource collection that is required by the data service infrastructure and
    /// should not be serialized into an XML response.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DoNotSerializeAttribute : Attribute
    {
    }
}
