/*
 * Carries the server state that a change reports to event listeners, fixed at construction.
 */
using System;

namespace Lanbero.RobotManager.Server
{
    public class ServerStateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerStateEventArgs"/> class.
        /// </summary>
        /// <param name="serverState">State of the server.</param>
        public ServerStateEventArgs(ServerState serverState)
        {
            // The only assignment of NewState, since its setter is private, so every handler reads
            // the same state.
            NewState = serverState;
        }
        /// <summary>
        /// Gets the new state.
        /// </summary>
        /// <value>The new state.</value>
        public ServerState NewState { get; private set; }
    }
}
