/*
 * Event data whose settable Cancel flag lets a handler ask to stop.
 */
using System;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class CancelEventArgs : EventArgs
    {
        public CancelEventArgs()
        {
        }

        public bool Cancel { get; set; }
    }
}
