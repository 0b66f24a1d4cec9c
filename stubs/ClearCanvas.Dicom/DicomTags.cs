// Stand-in for the ClearCanvas DICOM toolkit: the tag constants the project names and a small data dictionary
// (tag, name, VR) holding only those tags plus the ones the stand-in itself writes (file meta, command set,
// DICOMDIR). The VR from here is used to read implicit VR data; tags not listed read as UN (kept as bytes).
using System;
using System.Collections.Generic;

namespace ClearCanvas.Dicom
{
    public static class DicomTags
    {
        public const uint SpecificCharacterSet = 0x00080005;
        public const uint SopClassUid = 0x00080016;
        public const uint SopInstanceUid = 0x00080018;
        public const uint StudyDate = 0x00080020;
        public const uint SeriesDate = 0x00080021;
        public const uint AcquisitionDate = 0x00080022;
        public const uint StudyTime = 0x00080030;
        public const uint SeriesTime = 0x00080031;
        public const uint AcquisitionTime = 0x00080032;
        public const uint AccessionNumber = 0x00080050;
        public const uint QueryRetrieveLevel = 0x00080052;
        public const uint Modality = 0x00080060;
        public const uint ModalitiesInStudy = 0x00080061;
        public const uint ReferringPhysiciansName = 0x00080090;
        public const uint StudyDescription = 0x00081030;
        public const uint SeriesDescription = 0x0008103E;
        public const uint PatientsName = 0x00100010;
        public const uint PatientId = 0x00100020;
        public const uint PatientsBirthDate = 0x00100030;
        public const uint PatientsSex = 0x00100040;
        public const uint StudyInstanceUid = 0x0020000D;
        public const uint SeriesInstanceUid = 0x0020000E;
        public const uint StudyId = 0x00200010;
        public const uint SeriesNumber = 0x00200011;
        public const uint InstanceNumber = 0x00200013;
        public const uint NumberOfPatientRelatedStudies = 0x00201200;
        public const uint NumberOfPatientRelatedSeries = 0x00201202;
        public const uint NumberOfPatientRelatedInstances = 0x00201204;
        public const uint NumberOfStudyRelatedSeries = 0x00201206;
        public const uint NumberOfStudyRelatedInstances = 0x00201208;
        public const uint NumberOfSeriesRelatedInstances = 0x00201209;
        public const uint PixelData = 0x7FE00010;
    }

    /// <summary>One dictionary entry.</summary>
    public sealed class DicomTag
    {
        internal readonly uint TagValue;
        internal readonly string Name;
        internal readonly string VR;

        internal DicomTag(uint tag, string name, string vr)
        {
            TagValue = tag;
            Name = name;
            VR = vr;
        }
    }

    public static class DicomTagDictionary
    {
        private static readonly Dictionary<uint, DicomTag> ByTag = new Dictionary<uint, DicomTag>();
        private static readonly Dictionary<string, DicomTag> ByName = new Dictionary<string, DicomTag>(StringComparer.OrdinalIgnoreCase);

        static DicomTagDictionary()
        {
            string[] entries =
            {
                // command set (always implicit VR)
                "00000002 AffectedSopClassUid UI", "00000003 RequestedSopClassUid UI", "00000100 CommandField US",
                "00000110 MessageId US", "00000120 MessageIdBeingRespondedTo US", "00000600 MoveDestination AE",
                "00000700 Priority US", "00000800 CommandDataSetType US", "00000900 Status US", "00000902 ErrorComment LO",
                "00001000 AffectedSopInstanceUid UI", "00001001 RequestedSopInstanceUid UI",
                "00001020 NumberOfRemainingSubOperations US", "00001021 NumberOfCompletedSubOperations US",
                "00001022 NumberOfFailedSubOperations US", "00001023 NumberOfWarningSubOperations US",
                "00001030 MoveOriginatorApplicationEntityTitle AE", "00001031 MoveOriginatorMessageId US",
                // file meta information
                "00020001 FileMetaInformationVersion OB", "00020002 MediaStorageSopClassUid UI",
                "00020003 MediaStorageSopInstanceUid UI", "00020010 TransferSyntaxUid UI",
                "00020012 ImplementationClassUid UI", "00020013 ImplementationVersionName SH",
                "00020016 SourceApplicationEntityTitle AE",
                // DICOMDIR
                "00041130 FileSetId CS", "00041200 OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity UL",
                "00041202 OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity UL", "00041212 FileSetConsistencyFlag US",
                "00041220 DirectoryRecordSequence SQ", "00041400 OffsetOfTheNextDirectoryRecord UL",
                "00041410 RecordInUseFlag US", "00041420 OffsetOfReferencedLowerLevelDirectoryEntity UL",
                "00041430 DirectoryRecordType CS", "00041500 ReferencedFileId CS", "00041510 ReferencedSopClassUidInFile UI",
                "00041511 ReferencedSopInstanceUidInFile UI", "00041512 ReferencedTransferSyntaxUidInFile UI",
                // data set
                "00080005 SpecificCharacterSet CS", "00080016 SopClassUid UI", "00080018 SopInstanceUid UI",
                "00080020 StudyDate DA", "00080021 SeriesDate DA", "00080022 AcquisitionDate DA", "00080030 StudyTime TM",
                "00080031 SeriesTime TM", "00080032 AcquisitionTime TM", "00080050 AccessionNumber SH",
                "00080052 QueryRetrieveLevel CS", "00080060 Modality CS", "00080061 ModalitiesInStudy CS",
                "00080090 ReferringPhysiciansName PN", "00081030 StudyDescription LO", "0008103E SeriesDescription LO",
                "00081040 InstitutionalDepartmentName LO", "00081070 OperatorsName PN",
                "00100010 PatientsName PN", "00100020 PatientId LO", "00100030 PatientsBirthDate DA", "00100040 PatientsSex CS",
                "0020000D StudyInstanceUid UI", "0020000E SeriesInstanceUid UI", "00200010 StudyId SH",
                "00200011 SeriesNumber IS", "00200013 InstanceNumber IS", "00201200 NumberOfPatientRelatedStudies IS",
                "00201202 NumberOfPatientRelatedSeries IS", "00201204 NumberOfPatientRelatedInstances IS",
                "00201206 NumberOfStudyRelatedSeries IS", "00201208 NumberOfStudyRelatedInstances IS",
                "00201209 NumberOfSeriesRelatedInstances IS", "7FE00010 PixelData OW",
            };
            foreach (string entry in entries)
            {
                string[] parts = entry.Split(' ');
                var tag = new DicomTag(Convert.ToUInt32(parts[0], 16), parts[1], parts[2]);
                ByTag[tag.TagValue] = tag;
                ByName[tag.Name] = tag;
            }
        }

        /// <summary>The entry of that name, or null.</summary>
        public static DicomTag GetDicomTag(string name)
        {
            DicomTag tag;
            return name != null && ByName.TryGetValue(name, out tag) ? tag : null;
        }

        /// <summary>The VR of a tag: from the dictionary, UL for group lengths, else UN.</summary>
        internal static string GetVR(uint tag)
        {
            DicomTag entry;
            if (ByTag.TryGetValue(tag, out entry)) return entry.VR;
            // A standard tag missing from the entries, such as Institution Name (0008,0080), falls
            // to UN in this stub, whereas ClearCanvas's full dictionary gives its standard VR.
            return (tag & 0xFFFF) == 0 ? "UL" : "UN";
        }

        internal static string GetName(uint tag)
        {
            DicomTag entry;
            return ByTag.TryGetValue(tag, out entry) ? entry.Name : "Unknown";
        }
    }
}
