/*
 * Base for the per-job state reported by a robot device: status, progress and error text. Each of
 * these raises a change event with old and new values, and only when the value actually changes.
 * ErrorCode and Status both feed ErrorString. Setting a new ErrorCode replaces the text with that
 * code's description, and switching Status to Error refreshes the text from the current ErrorCode.
 * Subclasses can override the On...Changed methods to hook into these notifications.
 */
namespace Lanbero.RobotDevice
{
    using Lanbero.Library;
    using System;
    using log4net;
    using log4net.Config;

    public abstract class MediumJobInfoBase
    {
        private static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(MediumJobInfoBase));

        public string JobID;
        public int JobNumber;
        public DateTime CreatedAt { get; protected set; }
        public DateTime LastUpdatedAt { get; set; }

        private MediumJobErrorCodes _ErrorCode;
        public MediumJobErrorCodes ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
            set
            {
                // Setting the same code again leaves ErrorString untouched, so text assigned
                // directly survives a repeated assignment of the code.
                if (value != _ErrorCode)
                {
                    _ErrorCode = value;
                    // This goes through the ErrorString setter, so ErrorStringChanged fires if the
                    // description differs from the current text.
                    ErrorString = EnumExtensions.ToDescription(value);
                }
            }
        }

        private string _ErrorString = null;
        public string ErrorString
        {
            get
            {
                return _ErrorString;
            }
            set
            {
                if (value != _ErrorString)
                {
                    string old = _ErrorString;
                    _ErrorString = value;
                    OnErrorStringChanged(old, value);
                }
            }
        }

        public event EventHandler<NewOldValueEventArgs<MediumJobStatusCodes>> StatusChanged;
        public event EventHandler<NewOldValueEventArgs<int>> ProgressChanged;
        public event EventHandler<NewOldValueEventArgs<string>> ErrorStringChanged;

        private MediumJobStatusCodes _Status;
        public MediumJobStatusCodes Status
        {
            get { return _Status; }
            set
            {
                if (value != _Status)
                {
                    MediumJobStatusCodes old = _Status;
                    _Status = value;
                    // StatusChanged fires before the error text is refreshed, so handlers of that
                    // event still see the previous ErrorString.
                    OnStatusChanged(old, value);

                    if (value == MediumJobStatusCodes.Error)
                    {
                        // Entering Error re-derives the text from ErrorCode. For example, text set
                        // directly on ErrorString is replaced here by the code's description.
                        ErrorString = EnumExtensions.ToDescription(ErrorCode);
                    }
                }
            }
        }

        private int _Progress;
        public int Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                if (value != _Progress)
                {
                    int old = _Progress;
                    _Progress = value;
                    OnProgressChanged(old, value);
                }
            }
        }


        protected virtual void OnErrorStringChanged(string oldValue, string newValue)
        {
            // Copying the delegate to a local means the null check and the call use the same
            // handler list, even if a subscriber detaches in between.
            EventHandler<NewOldValueEventArgs<string>> handler = ErrorStringChanged;
            if (handler != null)
            {
                handler(this, new NewOldValueEventArgs<string>(oldValue, newValue));
            }
        }

        protected virtual void OnStatusChanged(MediumJobStatusCodes oldValue, MediumJobStatusCodes newValue)
        {
            EventHandler<NewOldValueEventArgs<MediumJobStatusCodes>> handler = StatusChanged;
            if (handler != null)
            {
                handler(this, new NewOldValueEventArgs<MediumJobStatusCodes>(oldValue, newValue));
            }
        }

        protected virtual void OnProgressChanged(int oldValue, int newValue)
        {
            EventHandler<NewOldValueEventArgs<int>> handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new NewOldValueEventArgs<int>(oldValue, newValue));
            }
        }
    }
}
