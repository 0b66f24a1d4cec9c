using System;

namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    /// <summary>
    /// Indicates that the property is not included in serialized versions
    /// of the class instance. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DoNotSerializeAttribute : Attribute { }
}
