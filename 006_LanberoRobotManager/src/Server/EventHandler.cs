/*
 * Declares the handler signature for server state events, taking a sender and
 * ServerStateEventArgs.
 */
namespace Lanbero.RobotManager.Server
{
    public delegate void ServerStateHandler(object sender, ServerStateEventArgs e);    
}
