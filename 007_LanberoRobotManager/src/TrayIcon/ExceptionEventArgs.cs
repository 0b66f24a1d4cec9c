/*
 * Event arguments that carry one exception, fixed at construction and read-only to handlers.
 */
using System;

namespace Lanbero.RobotManager.TrayIcon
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
