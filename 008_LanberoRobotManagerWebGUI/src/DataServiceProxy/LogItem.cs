/*
 * The client's copy of the server's log item (Lanbero.RobotManager.Server.Manager.LogItem), as
 * GetNewLogItems sends it: a data-contract serialized list. Same namespace, hence the same
 * data-contract name and namespace; only the members the log view shows.
 */
using System;
using System.Runtime.Serialization;

namespace Lanbero.RobotManager.Server.Manager
{
    [DataContract]
    public class LogItem
    {
        [DataMember(EmitDefaultValue = false)]
        public DateTime TimeStamp { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Message { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Level { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string OrderIdentifier { get; set; }

        public string LevelName
        {
            get
            {
                if (Level >= log4net.Core.Level.Error.Value)
                {
                    return log4net.Core.Level.Error.DisplayName;
                }
                if (Level >= log4net.Core.Level.Warn.Value)
                {
                    return log4net.Core.Level.Warn.DisplayName;
                }
                if (Level >= log4net.Core.Level.Info.Value)
                {
                    return log4net.Core.Level.Info.DisplayName;
                }
                return log4net.Core.Level.Debug.DisplayName;
            }
        }
    }
}
