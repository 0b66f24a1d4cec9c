/*
 * Base for a device-wide status holding an error code, error text, status code and system type.
 * ErrorString and Status raise their change events with old and new values, and only when the
 * assigned value differs. ErrorCode is a plain field: assigning it neither updates ErrorString nor
 * raises an event.
 */
namespace Lanbero.RobotDevice
{
    using System;
    using Lanbero.Library;

    public abstract class RobotDeviceSystemStatusBase
    {
        public const int ErrorCodeOffsetPrimera = 10000;
        /// <summary>
        /// A public field, so any caller can assign it without any notification.
        /// </summary>
        public RobotDeviceSystemErrorCodes ErrorCode;

        private string _ErrorString;
        public event EventHandler<NewOldValueEventArgs<string>> ErrorStringChanged;
        public string ErrorString
        {
            get { return _ErrorString; }
            set
            {
                // String != compares by value, so assigning equal text held in a different
                // instance raises nothing, while a change from null to any text does raise.
                if (value != _ErrorString)
                {
                    string Old = _ErrorString;
                    _ErrorString = value;
                    OnErrorStringChanged(Old, value);
                }
            }
        }

        protected virtual void OnErrorStringChanged(string oldValue, string newValue)
        {
            // A local copy keeps the null check and the call on the same handler list if a
            // subscriber detaches meanwhile.
            var handler = ErrorStringChanged;
            if (handler != null)
            {
                handler(this, new NewOldValueEventArgs<string>(oldValue, newValue));
            }
        }

        private RobotDeviceSystemStatusCodes _Status;
        public event EventHandler<NewOldValueEventArgs<RobotDeviceSystemStatusCodes>> StatusChanged;
        public RobotDeviceSystemStatusCodes Status
        {
            get { return _Status; }
            set
            {
                // The event fires only on an actual change, so assigning the current status again
                // raises nothing.
                if (value != _Status)
                {
                    RobotDeviceSystemStatusCodes Old = _Status;
                    _Status = value;
                    OnStatusChanged(Old, value);
                }
            }
        }

        protected virtual void OnStatusChanged(RobotDeviceSystemStatusCodes oldValue, RobotDeviceSystemStatusCodes newValue)
        {
            var handler = StatusChanged;
            if (handler != null)
            {
                handler(this, new NewOldValueEventArgs<RobotDeviceSystemStatusCodes>(oldValue, newValue));
            }
        }


        private string _SystemType;
        public string SystemType
        {
            get { return _SystemType; }
            // Only subclasses can set the system type. Outside code reads it.
            protected set { _SystemType = value; }
        }
    }
}
