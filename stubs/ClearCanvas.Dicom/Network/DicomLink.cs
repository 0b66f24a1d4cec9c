// Stand-in for the ClearCanvas DICOM toolkit: the DICOM upper layer (PS3.8) over one TCP connection, for both
// roles: A-ASSOCIATE-RQ/AC/RJ, P-DATA-TF, A-RELEASE-RQ/RP and A-ABORT PDUs, and DIMSE messages cut into and
// joined from presentation data values (command sets in implicit VR, data sets in the negotiated syntax).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ClearCanvas.Dicom.IO;

namespace ClearCanvas.Dicom.Network
{
    internal sealed class DicomLink : IDisposable
    {
        internal const byte AssociateRq = 1, AssociateAc = 2, AssociateRj = 3, PData = 4, ReleaseRq = 5, ReleaseRp = 6, Abort = 7;
        private const string ApplicationContext = "1.2.840.10008.3.1.1.1";
        private const int OwnMaxPduLength = 16384;

        internal class Proposal
        {
            public byte ID;
            public string AbstractSyntax;
            public readonly List<string> TransferSyntaxes = new List<string>();
        }

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _writeLock = new object();
        private readonly MemoryStream _command = new MemoryStream(), _data = new MemoryStream();
        private readonly Queue<KeyValuePair<byte, DicomMessage>> _messages = new Queue<KeyValuePair<byte, DicomMessage>>();
        private DicomAttributeCollection _pendingCommand;

        internal DicomLink(TcpClient client, AssociationParameters parameters)
        {
            _client = client;
            _stream = client.GetStream();
            Parameters = parameters;
            parameters.LocalEndPoint = (IPEndPoint)client.Client.LocalEndPoint;
            parameters.RemoteEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
        }

        internal AssociationParameters Parameters { get; private set; }

        internal int ReadTimeout
        {
            set { _stream.ReadTimeout = value; }
        }

        internal static bool IsTimeout(Exception e)
        {
            var socketError = (e is IOException ? e.InnerException : e) as SocketException;
            return socketError != null && (socketError.SocketErrorCode == SocketError.TimedOut || socketError.SocketErrorCode == SocketError.WouldBlock);
        }

        public void Dispose()
        {
            _client.Close();
        }

        #region PDUs

        private static void Put16(Stream s, int v) { s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        private static void Put32(Stream s, int v) { Put16(s, v >> 16); Put16(s, v); }
        private static int Get16(byte[] b, int o) { return (b[o] << 8) | b[o + 1]; }
        private static int Get32(byte[] b, int o) { return (Get16(b, o) << 16) | Get16(b, o + 2); }

        private void ReadFully(byte[] buffer)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int n = _stream.Read(buffer, done, buffer.Length - done);
                if (n <= 0) throw new IOException("The connection was closed by the remote side.");
                done += n;
            }
            Parameters.TotalBytesRead += (ulong)buffer.Length;
        }

        internal byte[] ReadPdu(out byte type)
        {
            var header = new byte[6];
            ReadFully(header);
            type = header[0];
            int length = Get32(header, 2);
            if (type < AssociateRq || type > Abort || length < 0 || length > 64 * 1024 * 1024)
                throw new DicomException(string.Format("Unrecognized PDU (type {0}, length {1}).", type, length));
            var body = new byte[length];
            ReadFully(body);
            return body;
        }

        internal void WritePdu(byte type, byte[] body)
        {
            var pdu = new MemoryStream();
            pdu.WriteByte(type);
            pdu.WriteByte(0);
            Put32(pdu, body.Length);
            pdu.Write(body, 0, body.Length);
            lock (_writeLock)
            {
                pdu.WriteTo(_stream);
                _stream.Flush();
                Parameters.TotalBytesSent += (ulong)pdu.Length;
            }
        }

        private static void PutItem(Stream s, byte type, byte[] content)
        {
            s.WriteByte(type);
            s.WriteByte(0);
            Put16(s, content.Length);
            s.Write(content, 0, content.Length);
        }

        private static byte[] Ascii(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        private static byte[] AeTitle(string ae)
        {
            ae = (ae ?? string.Empty).Trim();
            return Ascii((ae.Length > 16 ? ae.Substring(0, 16) : ae).PadRight(16));
        }

        /// <summary>An A-ASSOCIATE-RQ (contexts as proposed) or -AC (contexts with their results) body.</summary>
        private byte[] AssociateBody(bool request)
        {
            var body = new MemoryStream();
            Put16(body, 1);
            Put16(body, 0);
            body.Write(AeTitle(Parameters.CalledAE), 0, 16);
            body.Write(AeTitle(Parameters.CallingAE), 0, 16);
            body.Write(new byte[32], 0, 32);
            PutItem(body, 0x10, Ascii(ApplicationContext));
            foreach (DicomPresContext context in Parameters.PresentationContexts.Values)
            {
                var item = new MemoryStream();
                item.WriteByte(context.ID);
                item.WriteByte(0);
                item.WriteByte(request ? (byte)0 : context.Result);
                item.WriteByte(0);
                if (request)
                {
                    PutItem(item, 0x30, Ascii(context.AbstractSyntax.Uid));
                    foreach (TransferSyntax syntax in context.GetTransfers()) PutItem(item, 0x40, Ascii(syntax.UidString));
                }
                else PutItem(item, 0x40, Ascii((context.AcceptedSyntax ?? TransferSyntax.ImplicitVrLittleEndian).UidString));
                PutItem(body, request ? (byte)0x20 : (byte)0x21, item.ToArray());
            }
            var user = new MemoryStream();
            var max = new MemoryStream();
            Put32(max, OwnMaxPduLength);
            PutItem(user, 0x51, max.ToArray());
            PutItem(user, 0x52, Ascii(DicomImplementation.ClassUID.UID));
            PutItem(user, 0x55, Ascii(DicomImplementation.Version));
            PutItem(body, 0x50, user.ToArray());
            return body.ToArray();
        }

        internal void SendAssociateRequest() { WritePdu(AssociateRq, AssociateBody(true)); }
        internal void SendAssociateAccept() { WritePdu(AssociateAc, AssociateBody(false)); }
        internal void SendAssociateReject(byte result, byte source, byte reason) { WritePdu(AssociateRj, new byte[] { 0, result, source, reason }); }
        internal void SendAbort(byte source, byte reason) { WritePdu(Abort, new byte[] { 0, 0, source, reason }); }
        internal void SendRelease(bool response) { WritePdu(response ? ReleaseRp : ReleaseRq, new byte[4]); }

        /// <summary>
        /// Reads an A-ASSOCIATE-RQ or -AC body: sets the AE titles (RQ) and the peer's maximum PDU length, and
        /// returns the presentation context items (for an AC, each with its result and accepted syntax).
        /// </summary>
        internal List<Proposal> ParseAssociate(byte[] body, bool request, out List<byte> results)
        {
            var proposals = new List<Proposal>();
            results = new List<byte>();
            if (request)
            {
                Parameters.CalledAE = Encoding.ASCII.GetString(body, 4, 16).Trim();
                Parameters.CallingAE = Encoding.ASCII.GetString(body, 20, 16).Trim();
            }
            for (int o = 68; o + 4 <= body.Length; )
            {
                byte type = body[o];
                int length = Get16(body, o + 2);
                int start = o + 4, end = start + length;
                if (type == 0x20 || type == 0x21)
                {
                    var proposal = new Proposal { ID = body[start] };
                    results.Add(body[start + 2]);
                    for (int s = start + 4; s + 4 <= end; s += 4 + Get16(body, s + 2))
                    {
                        string uid = Encoding.ASCII.GetString(body, s + 4, Get16(body, s + 2)).Trim(' ', '\0');
                        if (body[s] == 0x30) proposal.AbstractSyntax = uid;
                        else if (body[s] == 0x40) proposal.TransferSyntaxes.Add(uid);
                    }
                    proposals.Add(proposal);
                }
                else if (type == 0x50)
                {
                    for (int s = start; s + 4 <= end; s += 4 + Get16(body, s + 2))
                        if (body[s] == 0x51) Parameters.RemoteMaxPduLength = Get32(body, s + 4);
                }
                o = end;
            }
            return proposals;
        }

        #endregion

        #region DIMSE messages

        /// <summary>
        /// The next complete DIMSE message and its presentation context ID; or null when another PDU arrives,
        /// which is then given as <paramref name="otherType"/> and <paramref name="otherBody"/>.
        /// </summary>
        internal DicomMessage ReadMessage(out byte pcid, out byte otherType, out byte[] otherBody)
        {
            otherType = 0;
            otherBody = null;
            while (_messages.Count == 0)
            {
                byte type;
                byte[] body = ReadPdu(out type);
                if (type != PData)
                {
                    pcid = 0;
                    otherType = type;
                    otherBody = body;
                    return null;
                }
                for (int o = 0; o + 6 <= body.Length; )
                {
                    int length = Get32(body, o);
                    byte id = body[o + 4], header = body[o + 5];
                    MemoryStream buffer = (header & 1) != 0 ? _command : _data;
                    buffer.Write(body, o + 6, length - 2);
                    o += 4 + length;
                    if ((header & 2) == 0) continue;

                    DicomMessage message = null;
                    TransferSyntax syntax = Syntax(id);
                    if ((header & 1) != 0)
                    {
                        _pendingCommand = DicomCodec.ReadDataSet(_command.ToArray(), false);
                        _command.SetLength(0);
                        int dataSetType;
                        if (_pendingCommand[DicomMessage.CommandDataSetType].TryGetInt32(0, out dataSetType) && dataSetType == 0x0101)
                            message = new DicomMessage(_pendingCommand, null, syntax);
                    }
                    else
                    {
                        if (_pendingCommand == null) throw new DicomException("Data set received without a command.");
                        message = new DicomMessage(_pendingCommand, DicomCodec.ReadDataSet(_data.ToArray(), syntax.ExplicitVr), syntax);
                        _data.SetLength(0);
                    }
                    if (message != null)
                    {
                        _pendingCommand = null;
                        _messages.Enqueue(new KeyValuePair<byte, DicomMessage>(id, message));
                    }
                }
            }
            KeyValuePair<byte, DicomMessage> next = _messages.Dequeue();
            pcid = next.Key;
            return next.Value;
        }

        internal TransferSyntax Syntax(byte pcid)
        {
            DicomPresContext context;
            if (!Parameters.PresentationContexts.TryGetValue(pcid, out context) || context.AcceptedSyntax == null)
                throw new DicomException(string.Format("Presentation context {0} was not accepted.", pcid));
            return context.AcceptedSyntax;
        }

        /// <summary>Sends a command (its data set type set from <paramref name="data"/>) and the data set, if any.</summary>
        internal void SendMessage(byte pcid, DicomAttributeCollection command, DicomAttributeCollection data)
        {
            SetUInt16(command, DicomMessage.CommandDataSetType, data == null ? (ushort)0x0101 : (ushort)0x0102);
            lock (_writeLock)
            {
                SendPdvs(pcid, DicomCodec.WriteCommand(command), true);
                if (data != null) SendPdvs(pcid, DicomCodec.WriteDataSet(data, Syntax(pcid).ExplicitVr), false);
            }
        }

        private void SendPdvs(byte pcid, byte[] bytes, bool command)
        {
            int max = (Parameters.RemoteMaxPduLength > 0 ? Math.Min(Parameters.RemoteMaxPduLength, 1 << 20) : 1 << 16) - 6;
            int offset = 0;
            do
            {
                int size = Math.Min(max, bytes.Length - offset);
                bool last = offset + size == bytes.Length;
                var body = new MemoryStream();
                Put32(body, size + 2);
                body.WriteByte(pcid);
                body.WriteByte((byte)((command ? 1 : 0) | (last ? 2 : 0)));
                body.Write(bytes, offset, size);
                WritePdu(PData, body.ToArray());
                offset += size;
            }
            while (offset < bytes.Length);
        }

        internal static DicomAttributeCollection Command(ushort commandField, string sopClassUid)
        {
            var command = new DicomAttributeCollection();
            command[DicomMessage.AffectedSopClassUid].SetStringValue(sopClassUid);
            SetUInt16(command, DicomMessage.CommandFieldTag, commandField);
            return command;
        }

        internal static void SetUInt16(DicomAttributeCollection command, uint tag, ushort value)
        {
            command[tag] = new DicomAttribute(tag, "US") { Bytes = BitConverter.GetBytes(value) };
        }

        #endregion
    }
}
