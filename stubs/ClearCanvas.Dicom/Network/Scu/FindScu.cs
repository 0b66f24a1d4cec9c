// Stand-in for the ClearCanvas DICOM toolkit: C-FIND as a requester (Study Root Query/Retrieve Information Model
// - FIND). Find blocks until the final response; the pending responses' identifiers are the results. After
// MaxResults results a C-CANCEL is sent. Failures set Status and FailureDescription instead of throwing.
using System;
using System.Collections.Generic;

namespace ClearCanvas.Dicom.Network.Scu
{
    public abstract class FindScuBase : IDisposable
    {
        private const int ReadTimeout = 60000;
        private ScuConnection _connection;

        internal FindScuBase()
        {
            MaxResults = -1;
            Status = ScuOperationStatus.NotRunning;
            ResultStatus = DicomState.Failure;
            Results = new List<DicomAttributeCollection>();
        }

        internal abstract string FindSopClassUid { get; }

        /// <summary>At most this many results are kept; -1 for no limit.</summary>
        public int MaxResults { internal get; set; }

        public ScuOperationStatus Status { get; private set; }
        public string FailureDescription { get; private set; }

        /// <summary>The state of the final C-FIND response (Failure while none came).</summary>
        public DicomState ResultStatus { get; private set; }

        public IList<DicomAttributeCollection> Results { get; private set; }

        public IList<DicomAttributeCollection> Find(string localAE, string remoteAE, string remoteHost, int remotePort, DicomAttributeCollection query)
        {
            Results = new List<DicomAttributeCollection>();
            ResultStatus = DicomState.Failure;
            FailureDescription = null;
            Status = ScuOperationStatus.Running;

            ScuOperationStatus failure;
            string description;
            ScuConnection connection = ScuConnection.Open(localAE, remoteAE, remoteHost, remotePort, FindSopClassUid, ReadTimeout, out failure, out description);
            if (connection == null)
            {
                FailureDescription = description;
                Status = failure;
                return Results;
            }
            _connection = connection;
            try
            {
                ushort messageId = ScuConnection.NextMessageId();
                DicomAttributeCollection command = DicomLink.Command(0x0020, FindSopClassUid);
                DicomLink.SetUInt16(command, DicomMessage.MessageIdTag, messageId);
                DicomLink.SetUInt16(command, DicomMessage.Priority, 0);
                connection.Link.SendMessage(ScuConnection.ContextId, command, query);

                bool canceled = false;
                while (true)
                {
                    DicomMessage response = connection.ReadResponse(0x8020, messageId);
                    ushort status = response.GetUInt16(DicomMessage.Status, 0xC000);
                    DicomState state = DicomStatus.StateOf(status);
                    if (state == DicomState.Pending)
                    {
                        if (MaxResults < 0 || Results.Count < MaxResults) Results.Add(response.DataSet);
                        if (!canceled && MaxResults >= 0 && Results.Count >= MaxResults)
                        {
                            connection.SendCancel(messageId);
                            canceled = true;
                        }
                        continue;
                    }
                    ResultStatus = state;
                    if (state == DicomState.Failure)
                    {
                        FailureDescription = ScuConnection.Describe("C-FIND", response, status);
                        Status = ScuOperationStatus.Failed;
                    }
                    break;
                }
                connection.Release();
            }
            catch (Exception e)
            {
                connection.Dispose();
                FailureDescription = e.Message;
                Status = ScuConnection.StatusOf(e);
            }
            finally
            {
                _connection = null;
            }
            if (Status == ScuOperationStatus.Running) Status = ScuOperationStatus.NotRunning;
            return Results;
        }

        /// <summary>Closes the connection of a find still running.</summary>
        public void Dispose()
        {
            ScuConnection connection = _connection;
            if (connection != null) connection.Dispose();
        }
    }

    public class StudyRootFindScu : FindScuBase
    {
        public StudyRootFindScu()
        {
        }

        internal override string FindSopClassUid
        {
            get { return "1.2.840.10008.5.1.4.1.2.2.1"; }
        }
    }
}
