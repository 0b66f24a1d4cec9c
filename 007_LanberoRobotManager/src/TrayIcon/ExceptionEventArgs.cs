/*
 * Event arguments that carry one exception, fixed at construction and read-only to handlers. One
 * copy for the tray icon and the WebGUI (namespace Lanbero.RobotManager, compiled into both).
 */
using System;

namespace Lanbero.RobotManager
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception
        {
            get;
            private set;
        }
    }
}
