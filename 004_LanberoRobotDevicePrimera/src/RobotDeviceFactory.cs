/*
 * The one robot device of the process. The server sets Hotfolder, Host and PortOnHost from its
 * settings and then asks GetInstance for the device; the device that this code holds is the
 * Primera one, which works through the hot folder.
 */
using Lanbero.RobotDevice.Primera;

namespace Lanbero.RobotDevice
{
    public static class RobotDeviceFactory
    {
        private static readonly object InstanceLock = new object();
        private static IRobotDevice _Instance;

        public static string Hotfolder { get; set; }

        public static string Host { get; set; }

        public static string PortOnHost { get; set; }

        /// <summary>
        /// True once the device has been created.
        /// </summary>
        public static bool IsRobotDeviceAvailable
        {
            get { return _Instance != null; }
        }

        /// <summary>
        /// The device, created on the first call on the hot folder set then; later changes go
        /// through SetHotfolder, SetHost and SetPortOnHost.
        /// </summary>
        public static IRobotDevice GetInstance()
        {
            lock (InstanceLock)
            {
                if (_Instance == null)
                {
                    _Instance = new PrimeraRobotDevice(Hotfolder ?? string.Empty);
                    _Instance.SetHost(Host);
                    _Instance.SetPortOnHost(PortOnHost);
                }
                return _Instance;
            }
        }
    }
}
