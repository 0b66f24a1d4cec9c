/*
 * Two attribute classes each keep the constructor's property name in a settable PropertyName and
 * do nothing else.
 */
using System;
using System.Windows;
using MVVMFramework;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Runtime.Serialization.Formatters.Binary;

namespace MVVMFramework
{
    /// <summary>
    /// AllowMultiple lets one property carry one marker per watched name, so it can depend on
    /// several properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class NotifyWhenChangedAttribute : Attribute
    {
        public string PropertyName { get; set; }
        public NotifyWhenChangedAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }
    }

    /// <summary>
    /// Valid only on methods; stacking markers ties one method to several names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CallWhenPropertyChangedAttribute : Attribute
    {
        public string PropertyName { get; set; }

        public CallWhenPropertyChangedAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }
    }
}
