/*
 * Status object for this robot family; its constructor only sets the inherited SystemType to
 * "Primera".
 */
using Lanbero.Library.IniFiles;

namespace Lanbero.RobotDevice.Primera
{
    public class PrimeraSystemStatus : RobotDeviceSystemStatusBase
    {
        public PrimeraSystemStatus()
        {
            SystemType = "Primera";
            return;
        }
    }
}
