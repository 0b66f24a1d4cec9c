// Stand-in for the ClearCanvas DICOM toolkit: writes a DICOMDIR (Media Storage Directory, PS3.10/PS3.3 F) for
// the files added: one PATIENT / STUDY / SERIES / instance record hierarchy with the byte offsets that link them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;

namespace ClearCanvas.Dicom
{
    public class DicomDirectoryWriter
    {
        private const uint FileSetIdTag = 0x00041130, FirstRootRecord = 0x00041200, LastRootRecord = 0x00041202,
                           ConsistencyFlag = 0x00041212, RecordSequence = 0x00041220, NextRecord = 0x00041400,
                           InUseFlag = 0x00041410, LowerRecord = 0x00041420, RecordType = 0x00041430,
                           ReferencedFileId = 0x00041500, ReferencedSopClass = 0x00041510,
                           ReferencedSopInstance = 0x00041511, ReferencedTransferSyntax = 0x00041512;

        private class Record
        {
            public string Key;
            public readonly DicomAttributeCollection Data = new DicomAttributeCollection();
            public readonly List<Record> Children = new List<Record>();
            public long Offset;
        }

        private readonly List<Record> _patients = new List<Record>();

        public DicomDirectoryWriter()
        {
        }

        public string FileSetId { internal get; set; }
        public string SourceApplicationEntityTitle { internal get; set; }

        /// <summary>Reads the header of the file at <paramref name="path"/> and records it as <paramref name="relativePath"/>.</summary>
        public void AddFile(string path, string relativePath)
        {
            var file = new DicomFile(path);
            file.Load(DicomReadOptions.StorePixelDataReferences);
            DicomAttributeCollection data = file.DataSet;

            Record patient = Child(_patients, data[DicomTags.PatientId].GetString(0, "") + "|" + data[DicomTags.PatientsName].GetString(0, ""),
                                   "PATIENT", data, DicomTags.PatientId, DicomTags.PatientsName, DicomTags.PatientsBirthDate, DicomTags.PatientsSex);
            Record study = Child(patient.Children, data[DicomTags.StudyInstanceUid].GetString(0, ""), "STUDY", data,
                                 DicomTags.StudyDate, DicomTags.StudyTime, DicomTags.ReferringPhysiciansName, DicomTags.StudyId,
                                 DicomTags.AccessionNumber, DicomTags.StudyDescription, DicomTags.StudyInstanceUid);
            Record series = Child(study.Children, data[DicomTags.SeriesInstanceUid].GetString(0, ""), "SERIES", data,
                                  DicomTags.Modality, DicomTags.SeriesInstanceUid, DicomTags.SeriesNumber);

            string sopClass = file.MediaStorageSopClassUid ?? data[DicomTags.SopClassUid].GetString(0, "");
            Record instance = Child(series.Children, null, InstanceRecordType(sopClass), data, DicomTags.InstanceNumber);
            string[] parts = relativePath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            instance.Data[ReferencedFileId].SetStringValue(string.Join("\\", parts));
            instance.Data[ReferencedSopClass].SetStringValue(sopClass);
            instance.Data[ReferencedSopInstance].SetStringValue(file.MediaStorageSopInstanceUid ?? data[DicomTags.SopInstanceUid].GetString(0, ""));
            instance.Data[ReferencedTransferSyntax].SetStringValue(file.TransferSyntaxUid);
        }

        private static string InstanceRecordType(string sopClass)
        {
            const string storage = "1.2.840.10008.5.1.4.1.1.";
            if (sopClass == storage + "88.59") return "KEY OBJECT DOC";
            if (sopClass.StartsWith(storage + "88.")) return "SR DOCUMENT";
            if (sopClass.StartsWith(storage + "11.")) return "PRESENTATION";
            if (sopClass.StartsWith(storage + "104.")) return "ENCAP DOC";
            return "IMAGE";
        }

        /// <summary>The record of that key among <paramref name="records"/>, made from the source's tags when new.</summary>
        private static Record Child(List<Record> records, string key, string type, DicomAttributeCollection source, params uint[] tags)
        {
            Record record = key == null ? null : records.FirstOrDefault(r => r.Key == key);
            if (record != null) return record;
            record = new Record { Key = key };
            SetOffset(record.Data, NextRecord, 0);
            record.Data[InUseFlag] = new DicomAttribute(InUseFlag, "US") { Bytes = BitConverter.GetBytes((ushort)0xFFFF) };
            SetOffset(record.Data, LowerRecord, 0);
            record.Data[RecordType].SetStringValue(type);
            DicomAttribute charset = source.GetAttribute(DicomTags.SpecificCharacterSet);
            if (charset != null) record.Data[DicomTags.SpecificCharacterSet] = charset.Copy();
            foreach (uint tag in tags)
            {
                DicomAttribute attribute = source.GetAttribute(tag);
                if (attribute != null) record.Data[tag] = attribute.Copy();
                else record.Data[tag].SetStringValue("");
            }
            records.Add(record);
            return record;
        }

        private static void SetOffset(DicomAttributeCollection data, uint tag, long offset)
        {
            data[tag] = new DicomAttribute(tag, "UL") { Bytes = BitConverter.GetBytes((uint)offset) };
        }

        private static IEnumerable<Record> PreOrder(IEnumerable<Record> records)
        {
            foreach (Record record in records)
            {
                yield return record;
                foreach (Record child in PreOrder(record.Children)) yield return child;
            }
        }

        private static void Link(List<Record> records)
        {
            for (int i = 0; i < records.Count; i++)
            {
                SetOffset(records[i].Data, NextRecord, i + 1 < records.Count ? records[i + 1].Offset : 0);
                SetOffset(records[i].Data, LowerRecord, records[i].Children.Count > 0 ? records[i].Children[0].Offset : 0);
                Link(records[i].Children);
            }
        }

        public void Save(string path)
        {
            List<Record> all = PreOrder(_patients).ToList();
            var root = new DicomAttributeCollection();
            root[FileSetIdTag].SetStringValue(FileSetId ?? "");
            SetOffset(root, FirstRootRecord, 0);
            SetOffset(root, LastRootRecord, 0);
            root[ConsistencyFlag] = new DicomAttribute(ConsistencyFlag, "US") { Bytes = new byte[2] };
            root[RecordSequence] = new DicomAttribute(RecordSequence, "SQ");
            root[RecordSequence].Items.AddRange(all.Select(r => r.Data));

            var guid = Guid.NewGuid().ToByteArray();
            var file = new DicomFile(path, new DicomAttributeCollection(), root)
            {
                TransferSyntaxUid = TransferSyntax.ExplicitVrLittleEndian.UidString,
                MediaStorageSopClassUid = "1.2.840.10008.1.3.10",
                MediaStorageSopInstanceUid = "2.25." + new BigInteger(guid.Concat(new byte[] { 0 }).ToArray()),
                SourceApplicationEntityTitle = SourceApplicationEntityTitle
            };

            // The items are written last, each as item header, data set and item delimiter (offset values have a
            // fixed size), so their offsets follow from the file's length.
            var probe = new MemoryStream();
            file.Save(probe, DicomWriteOptions.Default);
            long offset = probe.Length - 8 - all.Sum(r => 16 + (long)IO.DicomCodec.WriteDataSet(r.Data, true).Length);
            foreach (Record record in all)
            {
                record.Offset = offset;
                offset += 16 + IO.DicomCodec.WriteDataSet(record.Data, true).Length;
            }
            Link(_patients);
            SetOffset(root, FirstRootRecord, _patients.Count > 0 ? _patients[0].Offset : 0);
            SetOffset(root, LastRootRecord, _patients.Count > 0 ? _patients[_patients.Count - 1].Offset : 0);
            file.Save(path, DicomWriteOptions.Default);
        }
    }
}
