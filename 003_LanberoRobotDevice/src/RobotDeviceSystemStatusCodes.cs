/*
 * Lists the overall states a robot system reports, each with display text from an EnumDescription
 * attribute, plus Primera-style aliases IDLE and ERROR for 0 and 1.
 */
namespace Lanbero.RobotDevice
{
    public enum RobotDeviceSystemStatusCodes
    {
        [Lanbero.Library.EnumDescription("System is up and running.")]
        SystemOK = 0,

        [Lanbero.Library.EnumDescription("An Error has occurred.")]
        Error = 1,

        [Lanbero.Library.EnumDescription("There is a warning for the robot system.")]
        Warning = 2,

        [Lanbero.Library.EnumDescription("System is busy.")]
        Busy = 3,

        // The Primera device's names.
        IDLE = SystemOK,
        ERROR = Error
    }
}
