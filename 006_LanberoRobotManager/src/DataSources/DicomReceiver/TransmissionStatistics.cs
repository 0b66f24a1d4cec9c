/*
 * Holds traffic counters: bytes and messages in each direction, plus the time the object was
 * created. The counters are plain settable totals that a caller writes. Each setter raises a
 * property-change notification through the base class only when the new value differs, so bound
 * views refresh on real changes and repeated writes of the same total stay silent.
 */
using System;
using Lanbero.RobotManager.Server;

namespace Lanbero.RobotManager.DataSources.DicomReceiver
{
    public class TransmissionStatistics : ModelBase
    {
        #region private members

        /// <summary>
        /// Read from the local clock when the instance is constructed, so it marks creation rather
        /// than the first transfer.
        /// </summary>
        DateTime _StartedAt = DateTime.Now;
        /// <summary>
        /// The unsigned 64-bit counters cannot go negative and leave ample room for large totals.
        /// </summary>
        ulong _IncomingBytes;
        ulong _OutgoingBytes;
        ulong _IncomingMessages;
        ulong _OutgoingMessages;
        DateTime? _ClosedAt = null;

        #endregion

        #region properties

        public ulong IncomingBytes
        {
            get
            {
                return _IncomingBytes;
            }
            set
            {
                // Skipping equal values keeps OnPropertyChanged from firing when a caller rewrites
                // an unchanged total.
                if (value != _IncomingBytes)
                {
                    _IncomingBytes = value;
                    OnPropertyChanged("IncomingBytes");
                }
            }
        }

        public ulong IncomingMessages
        {
            get
            {
                return _IncomingMessages;
            }
            set
            {
                if (value != _IncomingMessages)
                {
                    _IncomingMessages = value;
                    OnPropertyChanged("IncomingMessages");
                }
            }
        }

        public ulong OutgoingBytes
        {
            get
            {
                return _OutgoingBytes;
            }
            set
            {
                if (value != _OutgoingBytes)
                {
                    _OutgoingBytes = value;
                    OnPropertyChanged("OutgoingBytes");
                }
            }
        }

        public ulong OutgoingMessages
        {
            get
            {
                return _OutgoingMessages;
            }
            set
            {
                if (value != _OutgoingMessages)
                {
                    _OutgoingMessages = value;
                    OnPropertyChanged("OutgoingMessages");
                }
            }
        }

        public DateTime StartedAt
        {
            get
            {
                return _StartedAt;
            }
        }

        public DateTime? ClosedAt
        {
            get
            {
                return _ClosedAt;
            }
        }

        #endregion
    } 

}
