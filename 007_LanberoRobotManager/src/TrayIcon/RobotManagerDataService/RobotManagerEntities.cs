/*
 * The client side of the server's data service (RobotManagerEntities, http://host:3333/RobotManager/).
 * The tray icon calls only the service operations that return a data-contract serialized status
 * string (GetServiceStatus, GetRobotDeviceSystemStatus); their DTOs are the server's own classes
 * (007 src/Server/DataService), so the data-contract names match.
 */
using System;
using System.Data.Services.Client;

namespace Lanbero.RobotManager.TrayIcon.RobotManagerDataService
{
    public class RobotManagerEntities : DataServiceContext
    {
        public RobotManagerEntities(Uri serviceRoot)
            : base(serviceRoot)
        {
        }
    }
}
