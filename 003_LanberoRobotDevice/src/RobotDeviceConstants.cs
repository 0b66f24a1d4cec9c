namespace Lanbero.RobotDevice
{
    public static class RobotDeviceConstants
    {
        /// <summary>
        /// Could be "n.v.".
        /// </summary>
        public const string strUnknownValue = "-2";
        public const int intUnknownNoValue = -2;
    }
}
