/*
 * Log view modes: all entries, or entries grouped by calling AE, by order or by association.
 */
namespace Lanbero.RobotManager.Server.Manager
{
    public enum LogDisplayMode
    {
        All,
        GroupedByCallingAE,
        GroupedbyOrder,
        GroupedByAssociaion
    }
}
