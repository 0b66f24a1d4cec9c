// Stand-in for the ClearCanvas DICOM toolkit: association parameters, presentation contexts, the A-ABORT and
// A-ASSOCIATE-RJ codes (their values are the PS3.8 wire values), the server handler interface and the
// association event delegates.
using System;
using System.Collections.Generic;
using System.Net;

namespace ClearCanvas.Dicom.Network
{
    public enum DicomAbortSource
    {
        ServiceUser = 0,
        Unknown = 1,
        ServiceProvider = 2
    }

    /// <summary>
    /// Only two reasons are named here, while ClearCanvas's enum also names the other PS3.8
    /// provider reasons (unexpected PDU and the PDU parameter reasons); any other reason byte cast
    /// to this type keeps its number but has no name.
    /// </summary>
    public enum DicomAbortReason
    {
        NotSpecified = 0,
        UnrecognizedPDU = 1
    }

    public enum DicomRejectResult
    {
        Permanent = 1,
        Transient = 2
    }

    /// <summary>
    /// ClearCanvas's enum also has ServiceUser (1), the PS3.8 source for rejections by the called
    /// application; this stub names only the two service-provider sources.
    /// </summary>
    public enum DicomRejectSource
    {
        ServiceProviderACSE = 2,
        ServiceProviderPresentation = 3
    }

    public enum DicomRejectReason
    {
        NoReasonGiven = 1,
        LocalLimitExceeded = 2
    }

    public class DicomPresContext
    {
        private readonly List<TransferSyntax> _transfers = new List<TransferSyntax>();

        public DicomPresContext(byte pcid, SopClass abstractSyntax)
        {
            ID = pcid;
            AbstractSyntax = abstractSyntax;
        }

        internal byte ID { get; private set; }
        internal byte Result { get; set; }
        internal TransferSyntax AcceptedSyntax { get; set; }

        public SopClass AbstractSyntax { get; private set; }

        public void AddTransfer(TransferSyntax syntax)
        {
            if (!_transfers.Contains(syntax)) _transfers.Add(syntax);
        }

        public IList<TransferSyntax> GetTransfers()
        {
            return _transfers.AsReadOnly();
        }
    }

    public class AssociationParameters
    {
        internal AssociationParameters(string callingAe, string calledAe, IPEndPoint localEndPoint)
        {
            CallingAE = callingAe;
            CalledAE = calledAe;
            LocalEndPoint = localEndPoint;
        }

        /// <summary>Presentation contexts by ID: proposed or offered, and after negotiation their results.</summary>
        internal readonly SortedDictionary<byte, DicomPresContext> PresentationContexts = new SortedDictionary<byte, DicomPresContext>();
        internal int RemoteMaxPduLength;

        public string CallingAE { get; internal set; }
        public string CalledAE { get; internal set; }
        public IPEndPoint RemoteEndPoint { get; internal set; }
        public IPEndPoint LocalEndPoint { get; internal set; }
        public ulong TotalBytesRead { get; internal set; }
        public ulong TotalBytesSent { get; internal set; }
    }

    public class ServerAssociationParameters : AssociationParameters
    {
        /// <summary>Parameters of a listening port: its AE title, end point and the presentation contexts it accepts.</summary>
        public ServerAssociationParameters(string aeTitle, IPEndPoint localEndPoint)
            : base(null, aeTitle, localEndPoint)
        {
        }

        /// <summary>Adds an accepted abstract syntax; returns the new context's ID (odd numbers from 1).</summary>
        public byte AddPresentationContext(SopClass abstractSyntax)
        {
            byte pcid = (byte)(PresentationContexts.Count * 2 + 1);
            PresentationContexts[pcid] = new DicomPresContext(pcid, abstractSyntax);
            return pcid;
        }

        public void AddTransferSyntax(byte pcid, TransferSyntax syntax)
        {
            PresentationContexts[pcid].AddTransfer(syntax);
        }
    }

    public interface IDicomServerHandler
    {
        void OnReceiveAssociateRequest(DicomServer server, ServerAssociationParameters association);
        void OnReceiveRequestMessage(DicomServer server, ServerAssociationParameters association, byte presentationID, DicomMessage message);
        void OnReceiveResponseMessage(DicomServer server, ServerAssociationParameters association, byte presentationID, DicomMessage message);
        void OnReceiveReleaseRequest(DicomServer server, ServerAssociationParameters association);
        void OnReceiveAbort(DicomServer server, ServerAssociationParameters association, DicomAbortSource source, DicomAbortReason reason);
        void OnNetworkError(DicomServer server, ServerAssociationParameters association, Exception e);
        void OnDimseTimeout(DicomServer server, ServerAssociationParameters association);
    }

    /// <summary>The association events of a network connection.</summary>
    public abstract class NetworkBase
    {
        public delegate void AssociationAbortedEventHandler(AssociationParameters assoc, DicomAbortReason reason);
        public delegate void AssociationEstablishedEventHandler(AssociationParameters assoc);
        public delegate void AssociationRejectedEventHandler(DicomRejectSource source, DicomRejectReason reason);
        public delegate void AssociationReleasedEventHandler(AssociationParameters assoc);
        public delegate void NetworkErrorEventHandler(object data);
        public delegate void NetworkClosedEventHandler(object data);

        internal NetworkBase()
        {
        }

        public event AssociationAbortedEventHandler AssociationAborted;
        public event AssociationEstablishedEventHandler AssociationEstablished;
        public event AssociationRejectedEventHandler AssociationRejected;
        public event AssociationReleasedEventHandler AssociationReleased;
        public event NetworkErrorEventHandler NetworkError;
        public event NetworkClosedEventHandler NetworkClosed;

        internal void RaiseAborted(AssociationParameters assoc, DicomAbortReason reason) { var h = AssociationAborted; if (h != null) h(assoc, reason); }
        internal void RaiseEstablished(AssociationParameters assoc) { var h = AssociationEstablished; if (h != null) h(assoc); }
        internal void RaiseRejected(DicomRejectSource source, DicomRejectReason reason) { var h = AssociationRejected; if (h != null) h(source, reason); }
        internal void RaiseReleased(AssociationParameters assoc) { var h = AssociationReleased; if (h != null) h(assoc); }
        internal void RaiseNetworkError(object data) { var h = NetworkError; if (h != null) h(data); }
        internal void RaiseNetworkClosed(object data) { var h = NetworkClosed; if (h != null) h(data); }
    }
}
