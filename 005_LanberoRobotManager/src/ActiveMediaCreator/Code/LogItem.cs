/*
 * A data-contract log record holding a timestamp, message, numeric level, network and order
 * context, and logger name, with LevelName mapping the numeric level onto a log4net level name.
 */
using System;
using System.Runtime.Serialization;
using log4net.Core;

namespace Lanbero.RobotManager.ActiveMediaCreator.Code
{
    [DataContract]
    public class LogItem : Lanbero.Library.Logging.ILogItem
    {
        /// <summary>
        /// With EmitDefaultValue false, members still at their default (null strings, 0,
        /// DateTime.MinValue) are left out of the serialized form.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime TimeStamp { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Message { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Level { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string CalledAE { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string CallingAE { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string RemoteIP { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int LocalPort { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string OrderIdentifier { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string LoggerName { get; set; }

        /// <summary>
        /// Not a DataMember, so it is recomputed from Level on every read and is never serialized.
        /// </summary>
        public string LevelName
        {
            get
            {
                // Checks run from the highest threshold down, so a Level between Warn and Error
                // yields Warn, and anything below Info, including 0, yields Debug.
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
