/*
 * Builds argument exceptions with fixed message texts for a null object or an unspecified member;
 * the one-argument overload uses no prefix.
 */
using System;

namespace Lanbero.RobotManager.Server.Entities
{
    public static class ExceptionBuilder
    {
        public static Exception BuildNullReference(string objectName)
        {
            return new ArgumentNullException(objectName, string.Format("Added object '{0}' is null.", objectName));
        }

        public static Exception BuildMemberNotSpecified(string memberName)
        {
            return BuildMemberNotSpecified(string.Empty, memberName);
        }

        public static Exception BuildMemberNotSpecified(string prefix, string memberName)
        {
            // A null or empty prefix adds nothing; otherwise it is followed by a space, so "Bin"
            // gives "Bin Member 'X' is not specified.".
            prefix = string.IsNullOrEmpty(prefix) ? string.Empty : prefix + " ";
            return new ArgumentException(prefix + string.Format("Member '{0}' is not specified.", memberName));
        }
    }
}
