/*
 * Lanbero.Library: a readable text for an enum member, given as [EnumDescription("…")] and read
 * back with ToDescription().
 */
using System;
using System.Reflection;

namespace Lanbero.Library
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// The EnumDescription of the value's member (of any member with that value, where several
        /// names share it); the name where none has one, the number for a value the enum does not
        /// define.
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attribute = (EnumDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(EnumDescriptionAttribute));
                if (attribute != null && value.Equals(field.GetValue(null)))
                {
                    return attribute.Description;
                }
            }
            return value.ToString();
        }
    }
}
