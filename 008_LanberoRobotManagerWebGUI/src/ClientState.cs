/*
 * The client's life cycle, in the order RobotManagerClient steps through it (it never skips a
 * state nor goes back), and the handler of its state change events.
 */
namespace Lanbero.RobotManager.WebGUI
{
    public enum ClientState
    {
        Created,
        StartingUp,
        StartedUp,
        Shuttingdown,
        ShutDown
    }

    public delegate void ClientStateHandler(object sender, ClientStateEventArgs e);
}
