// Stand-in for the ClearCanvas DICOM toolkit: C-MOVE as a requester (Study Root Query/Retrieve Information
// Model - MOVE). Move blocks until the final response and asks the remote AE to send the added studies, series
// or instances (the level follows from the lowest UIDs added) to the destination AE. Status changes raise
// StatusChanged; StatusText and the sub-operation counters raise PropertyChanged. Cancel sends a C-CANCEL.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ClearCanvas.Dicom.Network.Scu
{
    public abstract class MoveScuBase : INotifyPropertyChanged
    {
        private const int ReadTimeout = 300000;
        private readonly string _localAe, _remoteAe, _host, _destinationAe;
        private readonly int _port;
        private readonly List<string> _studies = new List<string>(), _series = new List<string>(), _instances = new List<string>();
        private readonly object _lock = new object();
        private ScuConnection _connection;
        private ushort _messageId;
        private bool _cancelRequested;
        private ScuOperationStatus _status;
        private string _statusText;
        private int _remaining, _success, _failure, _warning;

        internal MoveScuBase(string localAe, string remoteAe, string remoteHost, int remotePort, string destinationAe)
        {
            _localAe = localAe;
            _remoteAe = remoteAe;
            _host = remoteHost;
            _port = remotePort;
            _destinationAe = destinationAe;
        }

        internal abstract string MoveSopClassUid { get; }

        public event EventHandler StatusChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        public ScuOperationStatus Status
        {
            get { return _status; }
            private set
            {
                if (value == _status) return;
                _status = value;
                EventHandler handler = StatusChanged;
                if (handler != null) handler(this, EventArgs.Empty);
                OnPropertyChanged("Status");
            }
        }

        public string StatusText
        {
            get { return _statusText; }
            private set
            {
                if (value == _statusText) return;
                _statusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        public int RemainingSubOperations { get { return _remaining; } }
        public int SuccessSubOperations { get { return _success; } }
        public int FailureSubOperations { get { return _failure; } }
        public int WarningSubOperations { get { return _warning; } }
        public int TotalSubOperations { get { return _remaining + _success + _failure + _warning; } }

        public void AddStudyInstanceUid(string studyInstanceUid) { _studies.Add(studyInstanceUid); }
        public void AddSeriesInstanceUid(string seriesInstanceUid) { _series.Add(seriesInstanceUid); }
        public void AddSopInstanceUid(string sopInstanceUid) { _instances.Add(sopInstanceUid); }

        public void Move()
        {
            Status = ScuOperationStatus.Running;
            StatusText = string.Format("Connecting to {0}@{1}:{2}", _remoteAe, _host, _port);

            ScuOperationStatus failure;
            string description;
            ScuConnection connection = ScuConnection.Open(_localAe, _remoteAe, _host, _port, MoveSopClassUid, ReadTimeout, out failure, out description);
            if (connection == null)
            {
                StatusText = description;
                Status = failure;
                return;
            }
            try
            {
                var identifier = new DicomAttributeCollection();
                identifier[DicomTags.QueryRetrieveLevel].SetStringValue(_instances.Count > 0 ? "IMAGE" : _series.Count > 0 ? "SERIES" : "STUDY");
                if (_studies.Count > 0) identifier[DicomTags.StudyInstanceUid].SetStringValue(string.Join("\\", _studies));
                if (_series.Count > 0) identifier[DicomTags.SeriesInstanceUid].SetStringValue(string.Join("\\", _series));
                if (_instances.Count > 0) identifier[DicomTags.SopInstanceUid].SetStringValue(string.Join("\\", _instances));

                ushort messageId = ScuConnection.NextMessageId();
                DicomAttributeCollection command = DicomLink.Command(0x0021, MoveSopClassUid);
                DicomLink.SetUInt16(command, DicomMessage.MessageIdTag, messageId);
                DicomLink.SetUInt16(command, DicomMessage.Priority, 0);
                command[DicomMessage.MoveDestination].SetStringValue(_destinationAe);
                lock (_lock)
                {
                    if (_cancelRequested)
                    {
                        connection.Release();
                        StatusText = "Canceled";
                        Status = ScuOperationStatus.Canceled;
                        return;
                    }
                    connection.Link.SendMessage(ScuConnection.ContextId, command, identifier);
                    _connection = connection;
                    _messageId = messageId;
                }
                StatusText = string.Format("Moving to {0}", _destinationAe);

                while (true)
                {
                    DicomMessage response = connection.ReadResponse(0x8021, messageId);
                    ushort status = response.GetUInt16(DicomMessage.Status, 0xC000);
                    UpdateCounters(response);
                    DicomState state = DicomStatus.StateOf(status);
                    if (state == DicomState.Pending)
                    {
                        StatusText = string.Format("{0} of {1} sub-operations done", TotalSubOperations - _remaining, TotalSubOperations);
                        continue;
                    }
                    if (state == DicomState.Cancel)
                    {
                        StatusText = string.Format("Canceled after {0} of {1} sub-operations", _success + _failure + _warning, TotalSubOperations);
                        Status = ScuOperationStatus.Canceled;
                    }
                    else if (state == DicomState.Failure || _failure > 0)
                    {
                        StatusText = ScuConnection.Describe("C-MOVE", response, status) + string.Format(" ({0} sent, {1} failed)", _success, _failure);
                        Status = ScuOperationStatus.Failed;
                    }
                    else
                    {
                        StatusText = string.Format("Completed: {0} sent, {1} with warnings", _success, _warning);
                        Status = ScuOperationStatus.NotRunning;
                    }
                    break;
                }
                lock (_lock) _connection = null;
                connection.Release();
            }
            catch (Exception e)
            {
                lock (_lock) _connection = null;
                connection.Dispose();
                StatusText = "Move failed - " + e.Message;
                Status = ScuConnection.StatusOf(e);
            }
        }

        private void UpdateCounters(DicomMessage response)
        {
            int value;
            if (response.CommandSet[DicomMessage.RemainingSubOperations].TryGetInt32(0, out value)) Set(ref _remaining, value, "RemainingSubOperations");
            else Set(ref _remaining, 0, "RemainingSubOperations");
            if (response.CommandSet[DicomMessage.CompletedSubOperations].TryGetInt32(0, out value)) Set(ref _success, value, "SuccessSubOperations");
            if (response.CommandSet[DicomMessage.FailedSubOperations].TryGetInt32(0, out value)) Set(ref _failure, value, "FailureSubOperations");
            if (response.CommandSet[DicomMessage.WarningSubOperations].TryGetInt32(0, out value)) Set(ref _warning, value, "WarningSubOperations");
            OnPropertyChanged("TotalSubOperations");
        }

        private void Set(ref int field, int value, string name)
        {
            if (field == value) return;
            field = value;
            OnPropertyChanged(name);
        }

        /// <summary>Asks the remote AE to stop the running move (C-CANCEL); a move not yet sent is not sent.</summary>
        public void Cancel()
        {
            lock (_lock)
            {
                _cancelRequested = true;
                if (_connection == null) return;
                try
                {
                    _connection.SendCancel(_messageId);
                }
                catch (Exception e)
                {
                    StatusText = "Cancel failed - " + e.Message;
                }
            }
        }
    }

    public class StudyRootMoveScu : MoveScuBase
    {
        public StudyRootMoveScu(string localAe, string remoteAe, string remoteHost, int remotePort, string destinationAe)
            : base(localAe, remoteAe, remoteHost, remotePort, destinationAe)
        {
        }

        internal override string MoveSopClassUid
        {
            get { return "1.2.840.10008.5.1.4.1.2.2.2"; }
        }
    }
}
