// Stand-in for the ClearCanvas DICOM toolkit: a DIMSE message (command set plus data set) as the network layer
// delivers it, and the DIMSE status values the project names.
using System;

namespace ClearCanvas.Dicom
{
    /// <summary>
    /// Only two command fields are named in this stub, while ClearCanvas's enum also names the
    /// other DIMSE requests and responses. Any other code that CommandField reads back is an
    /// unnamed enum value here.
    /// </summary>
    public enum DicomCommandField : ushort
    {
        CStoreRequest = 0x0001,
        CEchoRequest = 0x0030
    }

    /// <summary>The outcome class of a DIMSE status.</summary>
    public enum DicomState
    {
        Success,
        Cancel,
        Pending,
        Warning,
        Failure
    }

    public class DicomStatus
    {
        internal DicomStatus(ushort code, string description)
        {
            Code = code;
            Description = description;
        }

        internal ushort Code { get; private set; }
        internal string Description { get; private set; }

        internal static DicomState StateOf(ushort code)
        {
            if (code == 0x0000) return DicomState.Success;
            if (code == 0xFE00) return DicomState.Cancel;
            if (code == 0xFF00 || code == 0xFF01) return DicomState.Pending;
            if (code == 0x0001 || (code & 0xF000) == 0xB000 || code == 0x0107 || code == 0x0116) return DicomState.Warning;
            return DicomState.Failure;
        }

        public override string ToString()
        {
            return string.Format("{0} (0x{1:X4})", Description, Code);
        }
    }

    public static class DicomStatuses
    {
        public static readonly DicomStatus Success = new DicomStatus(0x0000, "Success");
        public static readonly DicomStatus ProcessingFailure = new DicomStatus(0x0110, "Processing failure");
        public static readonly DicomStatus SOPClassNotSupported = new DicomStatus(0x0122, "SOP class not supported");
    }

    public class DicomMessage
    {
        internal const uint AffectedSopClassUid = 0x00000002, CommandFieldTag = 0x00000100, MessageIdTag = 0x00000110,
                            MessageIdBeingRespondedTo = 0x00000120, MoveDestination = 0x00000600, Priority = 0x00000700,
                            CommandDataSetType = 0x00000800, Status = 0x00000900, ErrorComment = 0x00000902,
                            AffectedSopInstanceUid = 0x00001000, RequestedSopInstanceUidTag = 0x00001001,
                            RemainingSubOperations = 0x00001020, CompletedSubOperations = 0x00001021,
                            FailedSubOperations = 0x00001022, WarningSubOperations = 0x00001023;

        internal DicomMessage(DicomAttributeCollection command, DicomAttributeCollection data, TransferSyntax syntax)
        {
            CommandSet = command;
            DataSet = data ?? new DicomAttributeCollection();
            TransferSyntax = syntax;
        }

        internal DicomAttributeCollection CommandSet { get; private set; }

        internal ushort GetUInt16(uint tag, ushort defaultValue)
        {
            int value;
            return CommandSet[tag].TryGetInt32(0, out value) ? (ushort)value : defaultValue;
        }

        internal void SetUInt16(uint tag, ushort value)
        {
            CommandSet[tag] = new DicomAttribute(tag, "US") { Bytes = BitConverter.GetBytes(value) };
        }

        public DicomAttributeCollection DataSet { get; private set; }

        public DicomCommandField CommandField
        {
            get { return (DicomCommandField)GetUInt16(CommandFieldTag, 0); }
        }

        public ushort MessageId
        {
            get { return GetUInt16(MessageIdTag, 0); }
        }

        /// <summary>The affected SOP class of the command.</summary>
        public SopClass SopClass
        {
            get { return SopClass.Get(CommandSet[AffectedSopClassUid].GetString(0, "")); }
        }

        /// <summary>The SOP instance the command is about: the requested one, else the affected one.</summary>
        public string RequestedSopInstanceUid
        {
            get { return CommandSet[RequestedSopInstanceUidTag].GetString(0, null) ?? CommandSet[AffectedSopInstanceUid].GetString(0, null); }
        }

        /// <summary>The transfer syntax the data set came in.</summary>
        public TransferSyntax TransferSyntax { get; private set; }
    }
}
