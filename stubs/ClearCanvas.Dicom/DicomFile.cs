// Stand-in for the ClearCanvas DICOM toolkit: DICOM Part 10 files (128-byte preamble, "DICM", file meta
// information in explicit VR little endian, then the data set in the transfer syntax the meta header names).
using System;
using System.IO;
using System.Text;
using ClearCanvas.Dicom.IO;

namespace ClearCanvas.Dicom
{
    [Flags]
    public enum DicomReadOptions
    {
        Default = 0,
        /// <summary>Pixel data is skipped instead of read into memory.</summary>
        StorePixelDataReferences = 1
    }

    [Flags]
    public enum DicomWriteOptions
    {
        Default = 0,
        /// <summary>Encapsulated pixel data is written as held, offset table included.</summary>
        WriteFragmentOffsetTable = 1
    }

    public class DicomFile
    {
        private const uint MetaVersion = 0x00020001, MetaSopClass = 0x00020002, MetaSopInstance = 0x00020003,
                           MetaTransferSyntax = 0x00020010, MetaImplementationClass = 0x00020012,
                           MetaImplementationVersion = 0x00020013, MetaSourceAe = 0x00020016;

        private readonly DicomAttributeCollection _meta;
        private readonly string _filename;

        public DicomFile()
            : this(null, new DicomAttributeCollection(), new DicomAttributeCollection())
        {
        }

        public DicomFile(string filename)
            : this(filename, new DicomAttributeCollection(), new DicomAttributeCollection())
        {
        }

        /// <summary>A file of the message's data set (the same collection), its meta header taken from the message.</summary>
        public DicomFile(DicomMessage msg, string filename)
            : this(filename, new DicomAttributeCollection(), msg.DataSet)
        {
            TransferSyntaxUid = msg.TransferSyntax.UidString;
            MediaStorageSopClassUid = msg.SopClass.Uid;
            MediaStorageSopInstanceUid = msg.DataSet[DicomTags.SopInstanceUid].GetString(0, null);
        }

        public DicomFile(string filename, DicomAttributeCollection metaInfo, DicomAttributeCollection dataSet)
        {
            _filename = filename;
            _meta = metaInfo;
            DataSet = dataSet;
        }

        public DicomAttributeCollection DataSet { get; private set; }

        private string Meta(uint tag)
        {
            return _meta[tag].GetString(0, null);
        }

        public string TransferSyntaxUid { internal get { return Meta(MetaTransferSyntax); } set { _meta[MetaTransferSyntax].SetStringValue(value); } }
        public string MediaStorageSopClassUid { internal get { return Meta(MetaSopClass); } set { _meta[MetaSopClass].SetStringValue(value); } }
        public string MediaStorageSopInstanceUid { internal get { return Meta(MetaSopInstance); } set { _meta[MetaSopInstance].SetStringValue(value); } }
        public string ImplementationClassUid { internal get { return Meta(MetaImplementationClass); } set { _meta[MetaImplementationClass].SetStringValue(value); } }
        public string ImplementationVersionName { internal get { return Meta(MetaImplementationVersion); } set { _meta[MetaImplementationVersion].SetStringValue(value); } }
        public string SourceApplicationEntityTitle { internal get { return Meta(MetaSourceAe); } set { _meta[MetaSourceAe].SetStringValue(value); } }

        /// <summary>Reads the file named at construction.</summary>
        public void Load(DicomReadOptions options)
        {
            using (var stream = new FileStream(_filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Load(stream, options);
            }
        }

        /// <summary>
        /// Reads a Part 10 file from the start of the stream into this file's meta header and data set. The data
        /// set's SpecificCharacterSet, when set, decodes the strings of a data set that names no character set.
        /// </summary>
        public void Load(Stream stream)
        {
            Load(stream, DicomReadOptions.Default);
        }

        private void Load(Stream stream, DicomReadOptions options)
        {
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            byte[] head = reader.ReadBytes(132);
            if (head.Length < 132 || Encoding.ASCII.GetString(head, 128, 4) != "DICM")
                throw new DicomException("Not a DICOM Part 10 file (no DICM prefix).");

            _meta.Clear();
            DicomCodec.Read(reader, _meta, true, long.MaxValue, null, false, 0x0002);
            string syntax = TransferSyntaxUid;
            TransferSyntax transferSyntax = string.IsNullOrEmpty(syntax) ? TransferSyntax.ImplicitVrLittleEndian : TransferSyntax.Get(syntax);

            DataSet.Clear();
            DicomCodec.Read(reader, DataSet, transferSyntax.ExplicitVr, long.MaxValue, null,
                            (options & DicomReadOptions.StorePixelDataReferences) != 0);
        }

        public void Save(string file, DicomWriteOptions options)
        {
            using (var stream = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                Save(stream, options);
            }
        }

        /// <summary>
        /// Writes the file. Meta elements not set are filled in: transfer syntax explicit VR little endian, SOP
        /// class and instance from the data set, and this implementation's class UID and version name.
        /// </summary>
        public void Save(Stream stream, DicomWriteOptions options)
        {
            if (string.IsNullOrEmpty(TransferSyntaxUid)) TransferSyntaxUid = TransferSyntax.ExplicitVrLittleEndian.UidString;
            if (string.IsNullOrEmpty(MediaStorageSopClassUid)) MediaStorageSopClassUid = DataSet[DicomTags.SopClassUid].GetString(0, "");
            if (string.IsNullOrEmpty(MediaStorageSopInstanceUid)) MediaStorageSopInstanceUid = DataSet[DicomTags.SopInstanceUid].GetString(0, "");
            if (string.IsNullOrEmpty(ImplementationClassUid)) ImplementationClassUid = DicomImplementation.ClassUID.UID;
            if (string.IsNullOrEmpty(ImplementationVersionName)) ImplementationVersionName = DicomImplementation.Version;
            _meta[MetaVersion] = new DicomAttribute(MetaVersion, "OB") { Bytes = new byte[] { 0, 1 } };
            TransferSyntax transferSyntax = TransferSyntax.Get(TransferSyntaxUid);

            byte[] meta = DicomCodec.WriteDataSet(_meta, true);
            var writer = new BinaryWriter(stream);
            writer.Write(new byte[128]);
            writer.Write(Encoding.ASCII.GetBytes("DICM"));
            writer.Write(new byte[] { 0x02, 0x00, 0x00, 0x00, (byte)'U', (byte)'L', 0x04, 0x00 });
            writer.Write((uint)meta.Length);
            writer.Write(meta);
            DicomCodec.Write(writer, DataSet, transferSyntax.ExplicitVr, null);
            writer.Flush();
        }
    }
}
