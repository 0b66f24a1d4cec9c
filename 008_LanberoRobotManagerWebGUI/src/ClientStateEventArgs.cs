/*
 * Wraps a ClientState in EventArgs so event handlers receive the new state.
 */
using System;

namespace Lanbero.RobotManager.WebGUI
{
    public class ClientStateEventArgs : EventArgs
    {
        public ClientStateEventArgs(ClientState clientState)
        {
            NewState = clientState;
        }
        /// <summary>
        /// Settable only from the constructor, so handlers can't alter it.
        /// </summary>
        public ClientState NewState { get; private set; }
    }
}
