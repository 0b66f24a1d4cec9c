/*
 * Bundles an Order with a parameterless completion callback so both can be handed over as a single
 * object.
 */
using System;
using log4net;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.Library;
using System.Xml.Serialization;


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
