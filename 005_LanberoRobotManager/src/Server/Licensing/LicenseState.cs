/*
 * Holds licence states for licence events; LicenseNotValid is its only member.
 */
namespace Lanbero.RobotManager.Server.Licensing
{
    public enum LicenseState
    {
        LicenseNotValid
    }
}
