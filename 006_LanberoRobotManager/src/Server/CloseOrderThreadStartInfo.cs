using System;
using log4net;
using AcquireConfig = Lanbero.RobotManager.Server.BusinessProcessProperties.Core.ServerBusinessProcessConfiguration.AcquireConfiguration;
using CopyConfig = Lanbero.RobotManager.Server.BusinessProcessProperties.Core.ServerBusinessProcessConfiguration.CopyConfiguration;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.MediumFormater;
using Lanbero.Library;
using System.Xml.Serialization;
using Lanbero.RobotManager.Server.ConfigurationSerialization;


namespace Lanbero.RobotManager.Server
{
    public class CloseOrderThreadStartInfo
    {
        public Order Order {
            get;
            set;
        }

        public Action CompletedCallback {
            get;
            set;
        }
    }
}
