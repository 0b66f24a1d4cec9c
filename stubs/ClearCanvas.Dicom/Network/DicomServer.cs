// Stand-in for the ClearCanvas DICOM toolkit: the receiving side. StartListening opens a TCP port; each
// connection gets a DicomServer that reads the A-ASSOCIATE-RQ, rejects it when it calls another AE title than
// the listening one, negotiates its presentation contexts against the listening parameters, asks the handler
// (made by the start delegate) to accept or reject, and then hands every DIMSE message, release, abort,
// network error and read timeout to that handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace ClearCanvas.Dicom.Network
{
    public class DicomServer : NetworkBase
    {
        private const int AssociateTimeout = 30000, DimseTimeout = 60000;
        private static readonly Dictionary<ServerAssociationParameters, TcpListener> Listeners = new Dictionary<ServerAssociationParameters, TcpListener>();

        private readonly DicomLink _link;
        private readonly ServerAssociationParameters _listening;
        private bool _established, _closed;

        private DicomServer(TcpClient client, ServerAssociationParameters listening)
        {
            _listening = listening;
            AssociationParams = new ServerAssociationParameters(listening.CalledAE, listening.LocalEndPoint);
            _link = new DicomLink(client, AssociationParams);
        }

        /// <summary>The parameters of this connection's association.</summary>
        public ServerAssociationParameters AssociationParams { get; private set; }

        public static bool StartListening(ServerAssociationParameters parameters, Func<DicomServer, ServerAssociationParameters, IDicomServerHandler> startDelegate)
        {
            lock (Listeners)
            {
                if (Listeners.ContainsKey(parameters)) return false;
                var listener = new TcpListener(parameters.LocalEndPoint);
                listener.Start();
                Listeners[parameters] = listener;
                new Thread(() => Accept(listener, parameters, startDelegate)) { IsBackground = true, Name = "DICOM listener " + parameters.LocalEndPoint }.Start();
                return true;
            }
        }

        public static void StopListening(ServerAssociationParameters parameters)
        {
            TcpListener listener;
            lock (Listeners)
            {
                if (!Listeners.TryGetValue(parameters, out listener)) return;
                Listeners.Remove(parameters);
            }
            listener.Stop();
        }

        private static void Accept(TcpListener listener, ServerAssociationParameters parameters, Func<DicomServer, ServerAssociationParameters, IDicomServerHandler> startDelegate)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                new Thread(() => new DicomServer(client, parameters).Run(startDelegate)) { IsBackground = true, Name = "DICOM association" }.Start();
            }
        }

        private void Run(Func<DicomServer, ServerAssociationParameters, IDicomServerHandler> startDelegate)
        {
            IDicomServerHandler handler = null;
            try
            {
                _link.ReadTimeout = AssociateTimeout;
                byte type;
                byte[] body = _link.ReadPdu(out type);
                if (type != DicomLink.AssociateRq) return;
                List<byte> unused;
                Negotiate(_link.ParseAssociate(body, true, out unused));
                if (!string.IsNullOrEmpty(_listening.CalledAE) && AssociationParams.CalledAE != _listening.CalledAE)
                {
                    // rejected permanently by the service user: called AE title not recognized
                    SendAssociateReject(DicomRejectResult.Permanent, (DicomRejectSource)1, (DicomRejectReason)7);
                    return;
                }

                handler = startDelegate(this, AssociationParams);
                handler.OnReceiveAssociateRequest(this, AssociationParams);
                if (!_established)
                {
                    if (!_closed) SendAssociateAbort(DicomAbortSource.ServiceProvider, DicomAbortReason.NotSpecified);
                    return;
                }

                _link.ReadTimeout = DimseTimeout;
                while (!_closed)
                {
                    DicomMessage message;
                    byte pcid, otherType;
                    byte[] other;
                    try
                    {
                        message = _link.ReadMessage(out pcid, out otherType, out other);
                    }
                    catch (IOException e)
                    {
                        if (!DicomLink.IsTimeout(e)) throw;
                        handler.OnDimseTimeout(this, AssociationParams);
                        continue;
                    }

                    if (message != null)
                    {
                        if (((ushort)message.CommandField & 0x8000) == 0) handler.OnReceiveRequestMessage(this, AssociationParams, pcid, message);
                        else handler.OnReceiveResponseMessage(this, AssociationParams, pcid, message);
                    }
                    else if (otherType == DicomLink.ReleaseRq)
                    {
                        handler.OnReceiveReleaseRequest(this, AssociationParams);
                        _closed = true;
                        RaiseReleased(AssociationParams);
                        _link.SendRelease(true);
                    }
                    else if (otherType == DicomLink.Abort)
                    {
                        _closed = true;
                        var source = other[2] == 0 ? DicomAbortSource.ServiceUser : other[2] == 2 ? DicomAbortSource.ServiceProvider : DicomAbortSource.Unknown;
                        handler.OnReceiveAbort(this, AssociationParams, source, (DicomAbortReason)other[3]);
                        RaiseAborted(AssociationParams, (DicomAbortReason)other[3]);
                    }
                    else
                    {
                        _link.SendAbort((byte)DicomAbortSource.ServiceProvider, 2); // unexpected PDU
                        throw new DicomException(string.Format("Unexpected PDU of type {0}.", otherType));
                    }
                }
            }
            catch (Exception e)
            {
                if (!_closed)
                {
                    _closed = true;
                    if (handler != null) handler.OnNetworkError(this, AssociationParams, e);
                    RaiseNetworkError(e);
                }
            }
            finally
            {
                _link.Dispose();
                RaiseNetworkClosed(this);
            }
        }

        /// <summary>Each proposed context is accepted with the first listening syntax that the peer also proposed.</summary>
        private void Negotiate(IEnumerable<DicomLink.Proposal> proposals)
        {
            foreach (DicomLink.Proposal proposal in proposals)
            {
                var context = new DicomPresContext(proposal.ID, SopClass.Get(proposal.AbstractSyntax));
                var offered = _listening.PresentationContexts.Values.Where(c => c.AbstractSyntax.Uid == proposal.AbstractSyntax).ToList();
                TransferSyntax syntax = offered.SelectMany(c => c.GetTransfers()).FirstOrDefault(
                    t => proposal.TransferSyntaxes.Contains(t.UidString)
                         && !(DicomSettings.Default.DoNotAcceptBigEndianExplicitData && t.UidString == TransferSyntax.ExplicitVrBigEndianUid));
                context.Result = offered.Count == 0 ? (byte)3 : syntax == null ? (byte)4 : (byte)0;
                if (syntax != null)
                {
                    context.AcceptedSyntax = syntax;
                    context.AddTransfer(syntax);
                }
                AssociationParams.PresentationContexts[proposal.ID] = context;
            }
        }

        public void SendAssociateAccept(ServerAssociationParameters associateParams)
        {
            _link.SendAssociateAccept();
            _established = true;
            RaiseEstablished(associateParams);
        }

        public void SendAssociateReject(DicomRejectResult result, DicomRejectSource source, DicomRejectReason reason)
        {
            _link.SendAssociateReject((byte)result, (byte)source, (byte)reason);
            _closed = true;
            RaiseRejected(source, reason);
        }

        public void SendAssociateAbort(DicomAbortSource source, DicomAbortReason reason)
        {
            _link.SendAbort((byte)(source == DicomAbortSource.ServiceUser ? 0 : 2), (byte)reason);
            _closed = true;
            RaiseAborted(AssociationParams, reason);
        }

        public void SendCEchoResponse(byte presentationID, ushort messageID, DicomStatus status)
        {
            SendResponse(presentationID, 0x8030, messageID, null, status);
        }

        public void SendCStoreResponse(byte presentationID, ushort messageID, string sopInstanceUid, DicomStatus status)
        {
            SendResponse(presentationID, 0x8001, messageID, sopInstanceUid, status);
        }

        private void SendResponse(byte pcid, ushort commandField, ushort messageId, string sopInstanceUid, DicomStatus status)
        {
            DicomPresContext context;
            AssociationParams.PresentationContexts.TryGetValue(pcid, out context);
            DicomAttributeCollection command = DicomLink.Command(commandField, context != null ? context.AbstractSyntax.Uid : "");
            DicomLink.SetUInt16(command, DicomMessage.MessageIdBeingRespondedTo, messageId);
            DicomLink.SetUInt16(command, DicomMessage.Status, status.Code);
            if (!string.IsNullOrEmpty(sopInstanceUid)) command[DicomMessage.AffectedSopInstanceUid].SetStringValue(sopInstanceUid);
            _link.SendMessage(pcid, command, null);
        }
    }
}
