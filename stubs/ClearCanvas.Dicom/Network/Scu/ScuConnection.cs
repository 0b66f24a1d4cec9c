// Stand-in for the ClearCanvas DICOM toolkit: the requesting side's association (connect, A-ASSOCIATE with one
// presentation context, release) shared by the find and move classes, and the status of an SCU operation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ClearCanvas.Dicom.Network.Scu
{
    public enum ScuOperationStatus
    {
        NotRunning,
        Running,
        TimeoutExpired,
        Canceled,
        Failed,
        ConnectFailed,
        AssociationRejected,
        NetworkError,
        UnexpectedMessage
    }

    /// <summary>Thrown when the peer sends a PDU or message that does not fit the operation.</summary>
    internal class UnexpectedMessageException : DicomException
    {
        internal UnexpectedMessageException(string message) : base(message) { }
    }

    internal sealed class ScuConnection : IDisposable
    {
        internal const byte ContextId = 1;
        private const int ConnectTimeout = 15000;
        private static int _messageId;

        private ScuConnection(DicomLink link)
        {
            Link = link;
        }

        internal DicomLink Link { get; private set; }

        internal static ushort NextMessageId()
        {
            return (ushort)(Interlocked.Increment(ref _messageId) & 0xFFFF);
        }

        /// <summary>
        /// Connects and negotiates <paramref name="abstractSyntax"/> (explicit or implicit VR little endian).
        /// Returns null with the status and description of the failure when that does not succeed.
        /// </summary>
        internal static ScuConnection Open(string localAe, string remoteAe, string host, int port, string abstractSyntax,
                                           int readTimeout, out ScuOperationStatus failure, out string description)
        {
            failure = ScuOperationStatus.ConnectFailed;
            description = null;
            var client = new TcpClient();
            try
            {
                IAsyncResult connecting = client.BeginConnect(host, port, null, null);
                if (!connecting.AsyncWaitHandle.WaitOne(ConnectTimeout)) throw new TimeoutException("Connect timed out.");
                client.EndConnect(connecting);
            }
            catch (Exception e)
            {
                client.Close();
                description = string.Format("Unable to connect to {0}:{1} - {2}", host, port, e.Message);
                return null;
            }

            var parameters = new AssociationParameters(localAe, remoteAe, null);
            var context = new DicomPresContext(ContextId, SopClass.Get(abstractSyntax));
            context.AddTransfer(TransferSyntax.ExplicitVrLittleEndian);
            context.AddTransfer(TransferSyntax.ImplicitVrLittleEndian);
            parameters.PresentationContexts[ContextId] = context;
            var connection = new ScuConnection(new DicomLink(client, parameters));
            try
            {
                connection.Link.ReadTimeout = readTimeout;
                connection.Link.SendAssociateRequest();
                byte type;
                byte[] body = connection.Link.ReadPdu(out type);
                if (type == DicomLink.AssociateRj)
                {
                    failure = ScuOperationStatus.AssociationRejected;
                    description = string.Format("Association rejected by {0} (result {1}, source {2}, reason {3})", remoteAe, body[1], body[2], body[3]);
                }
                else if (type != DicomLink.AssociateAc)
                {
                    failure = ScuOperationStatus.UnexpectedMessage;
                    description = string.Format("Unexpected PDU of type {0} in answer to the association request", type);
                }
                else
                {
                    List<byte> results;
                    List<DicomLink.Proposal> accepted = connection.Link.ParseAssociate(body, false, out results);
                    int index = accepted.FindIndex(p => p.ID == ContextId);
                    if (index >= 0 && results[index] == 0 && accepted[index].TransferSyntaxes.Count == 1)
                    {
                        context.AcceptedSyntax = TransferSyntax.Get(accepted[index].TransferSyntaxes[0]);
                        return connection;
                    }
                    failure = ScuOperationStatus.Failed;
                    description = string.Format("{0} does not accept {1}", remoteAe, context.AbstractSyntax);
                    connection.Link.SendAbort(0, 0);
                }
            }
            catch (Exception e)
            {
                failure = StatusOf(e);
                description = e.Message;
            }
            connection.Dispose();
            return null;
        }

        internal static ScuOperationStatus StatusOf(Exception e)
        {
            if (DicomLink.IsTimeout(e)) return ScuOperationStatus.TimeoutExpired;
            if (e is UnexpectedMessageException) return ScuOperationStatus.UnexpectedMessage;
            return e is IOException || e is SocketException || e is ObjectDisposedException ? ScuOperationStatus.NetworkError : ScuOperationStatus.Failed;
        }

        /// <summary>The next response to <paramref name="messageId"/> with that command field; an abort or anything else throws.</summary>
        internal DicomMessage ReadResponse(ushort commandField, ushort messageId)
        {
            byte pcid, otherType;
            byte[] other;
            DicomMessage message = Link.ReadMessage(out pcid, out otherType, out other);
            if (message == null && otherType == DicomLink.Abort) throw new IOException("The association was aborted by the remote side.");
            if (message == null) throw new UnexpectedMessageException(string.Format("Unexpected PDU of type {0}.", otherType));
            if ((ushort)message.CommandField != commandField || message.GetUInt16(DicomMessage.MessageIdBeingRespondedTo, 0) != messageId)
                throw new UnexpectedMessageException(string.Format("Unexpected message (command 0x{0:X4}).", (ushort)message.CommandField));
            return message;
        }

        internal void SendCancel(ushort messageId)
        {
            DicomAttributeCollection command = DicomLink.Command(0x0FFF, null);
            command[DicomMessage.AffectedSopClassUid] = null;
            DicomLink.SetUInt16(command, DicomMessage.MessageIdBeingRespondedTo, messageId);
            Link.SendMessage(ContextId, command, null);
        }

        /// <summary>A-RELEASE-RQ, waiting for the RP; the connection is closed either way.</summary>
        internal void Release()
        {
            try
            {
                Link.SendRelease(false);
                byte type;
                do Link.ReadPdu(out type);
                while (type == DicomLink.PData);
            }
            catch (Exception)
            {
                // closed below anyway
            }
            Dispose();
        }

        public void Dispose()
        {
            Link.Dispose();
        }

        /// <summary>A description of a final failure status, with the peer's error comment when it sent one.</summary>
        internal static string Describe(string operation, DicomMessage response, ushort status)
        {
            string comment = response.CommandSet[DicomMessage.ErrorComment].GetString(0, null);
            return string.Format("{0} failed with status 0x{1:X4}{2}", operation, status, string.IsNullOrEmpty(comment) ? "" : " - " + comment);
        }
    }
}
