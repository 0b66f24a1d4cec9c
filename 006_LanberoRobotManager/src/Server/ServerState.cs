/*
 * Server lifecycle states in declaration order, from Created through startup to ShutDown.
 */
namespace Lanbero.RobotManager.Server
{
    public enum ServerState
    {
        Created,
        StartingUp,
        StartedUp,
        Shuttingdown,
        ShutDown
    }
}
