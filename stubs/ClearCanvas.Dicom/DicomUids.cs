// Stand-in for the ClearCanvas DICOM toolkit: UIDs (DicomUid), the SOP classes and transfer syntaxes the project
// names (values from DICOM PS3.4/PS3.5/PS3.6), and the stand-in's own implementation class UID.
using System;
using System.Collections.Generic;

namespace ClearCanvas.Dicom
{
    public class DicomUid
    {
        /// <summary>
        /// Here the constructor is internal and takes only the UID string; ClearCanvas's DicomUid
        /// has a public constructor that also takes a description and a UID type.
        /// </summary>
        internal DicomUid(string uid)
        {
            UID = uid;
        }

        public string UID { get; private set; }

        public override string ToString()
        {
            return UID;
        }
    }

    public static class DicomImplementation
    {
        /// <summary>A UUID-derived UID (root 2.25) that names this stand-in in associations and file meta headers.</summary>
        public static readonly DicomUid ClassUID = new DicomUid("2.25.187283191346667458049318636021235108438");
        public static readonly string Version = "CCDICOM_STANDIN1";
    }

    public class SopClass
    {
        private static readonly Dictionary<string, SopClass> Known = new Dictionary<string, SopClass>();

        private SopClass(string uid, string name)
        {
            Uid = uid;
            Name = name;
        }

        private static SopClass Add(string uid, string name)
        {
            var sopClass = new SopClass(uid, name);
            Known[uid] = sopClass;
            return sopClass;
        }

        public string Uid { get; private set; }
        internal string Name { get; private set; }

        public override string ToString()
        {
            return Name == null ? Uid : Name + " (" + Uid + ")";
        }

        /// <summary>The known SOP class of that UID, or a nameless one for any other UID.</summary>
        internal static SopClass Get(string uid)
        {
            SopClass sopClass;
            lock (Known)
            {
                return Known.TryGetValue(uid ?? string.Empty, out sopClass) ? sopClass : new SopClass(uid, null);
            }
        }

        private const string S = "1.2.840.10008.5.1.4.1.1.";
        public static readonly SopClass VerificationSopClass = Add("1.2.840.10008.1.1", "Verification");
        public static readonly SopClass ComputedRadiographyImageStorage = Add(S + "1", "CR Image Storage");
        public static readonly SopClass DigitalXRayImageStorageForPresentation = Add(S + "1.1", "DX Image Storage - For Presentation");
        public static readonly SopClass DigitalXRayImageStorageForProcessing = Add(S + "1.1.1", "DX Image Storage - For Processing");
        public static readonly SopClass DigitalMammographyXRayImageStorageForPresentation = Add(S + "1.2", "MG Image Storage - For Presentation");
        public static readonly SopClass DigitalMammographyXRayImageStorageForProcessing = Add(S + "1.2.1", "MG Image Storage - For Processing");
        public static readonly SopClass DigitalIntraOralXRayImageStorageForPresentation = Add(S + "1.3", "IO Image Storage - For Presentation");
        public static readonly SopClass DigitalIntraOralXRayImageStorageForProcessing = Add(S + "1.3.1", "IO Image Storage - For Processing");
        public static readonly SopClass CtImageStorage = Add(S + "2", "CT Image Storage");
        public static readonly SopClass UltrasoundMultiFrameImageStorageRetired = Add(S + "3", "US Multi-frame Image Storage (Retired)");
        public static readonly SopClass UltrasoundMultiFrameImageStorage = Add(S + "3.1", "US Multi-frame Image Storage");
        public static readonly SopClass MrImageStorage = Add(S + "4", "MR Image Storage");
        public static readonly SopClass UltrasoundImageStorageRetired = Add(S + "6", "US Image Storage (Retired)");
        public static readonly SopClass UltrasoundImageStorage = Add(S + "6.1", "US Image Storage");
        public static readonly SopClass SecondaryCaptureImageStorage = Add(S + "7", "Secondary Capture Image Storage");
        public static readonly SopClass GrayscaleSoftcopyPresentationStateStorageSopClass = Add(S + "11.1", "Grayscale Softcopy Presentation State Storage");
        public static readonly SopClass XRayAngiographicImageStorage = Add(S + "12.1", "XA Image Storage");
        public static readonly SopClass XRayRadiofluoroscopicImageStorage = Add(S + "12.2", "XRF Image Storage");
        public static readonly SopClass XRayAngiographicBiPlaneImageStorageRetired = Add(S + "12.3", "XA Bi-plane Image Storage (Retired)");
        public static readonly SopClass XRay3dAngiographicImageStorage = Add(S + "13.1.1", "X-Ray 3D Angiographic Image Storage");
        public static readonly SopClass XRay3dCraniofacialImageStorage = Add(S + "13.1.2", "X-Ray 3D Craniofacial Image Storage");
        public static readonly SopClass NuclearMedicineImageStorage = Add(S + "20", "NM Image Storage");
        public static readonly SopClass VlEndoscopicImageStorage = Add(S + "77.1.1", "VL Endoscopic Image Storage");
        public static readonly SopClass VideoEndoscopicImageStorage = Add(S + "77.1.1.1", "Video Endoscopic Image Storage");
        public static readonly SopClass VlMicroscopicImageStorage = Add(S + "77.1.2", "VL Microscopic Image Storage");
        public static readonly SopClass VideoMicroscopicImageStorage = Add(S + "77.1.2.1", "Video Microscopic Image Storage");
        public static readonly SopClass VlSlideCoordinatesMicroscopicImageStorage = Add(S + "77.1.3", "VL Slide-Coordinates Microscopic Image Storage");
        public static readonly SopClass VlPhotographicImageStorage = Add(S + "77.1.4", "VL Photographic Image Storage");
        public static readonly SopClass VideoPhotographicImageStorage = Add(S + "77.1.4.1", "Video Photographic Image Storage");
        public static readonly SopClass OphthalmicPhotography8BitImageStorage = Add(S + "77.1.5.1", "Ophthalmic Photography 8 Bit Image Storage");
        public static readonly SopClass OphthalmicPhotography16BitImageStorage = Add(S + "77.1.5.2", "Ophthalmic Photography 16 Bit Image Storage");
        public static readonly SopClass OphthalmicTomographyImageStorage = Add(S + "77.1.5.4", "Ophthalmic Tomography Image Storage");
        public static readonly SopClass KeyObjectSelectionDocumentStorage = Add(S + "88.59", "Key Object Selection Document Storage");
        public static readonly SopClass ChestCadSrStorage = Add(S + "88.65", "Chest CAD SR Storage");
        public static readonly SopClass XRayRadiationDoseSrStorage = Add(S + "88.67", "X-Ray Radiation Dose SR Storage");
        public static readonly SopClass EncapsulatedCdaStorage = Add(S + "104.2", "Encapsulated CDA Storage");
    }

    public class TransferSyntax
    {
        internal const string ImplicitVrLittleEndianUid = "1.2.840.10008.1.2";
        internal const string ExplicitVrBigEndianUid = "1.2.840.10008.1.2.2";
        internal const string DeflatedUid = "1.2.840.10008.1.2.1.99";

        public static readonly TransferSyntax ImplicitVrLittleEndian = new TransferSyntax(ImplicitVrLittleEndianUid);
        public static readonly TransferSyntax ExplicitVrLittleEndian = new TransferSyntax("1.2.840.10008.1.2.1");

        private TransferSyntax(string uid)
        {
            UidString = uid;
        }

        public string UidString { get; private set; }

        internal bool ExplicitVr
        {
            get { return UidString != ImplicitVrLittleEndianUid; }
        }

        /// <summary>
        /// The syntax of that UID. Every syntax other than implicit VR is explicit VR little endian on the wire
        /// (the compressed ones differ only in encapsulated pixel data); big endian and deflate are not read.
        /// </summary>
        internal static TransferSyntax Get(string uid)
        {
            uid = (uid ?? string.Empty).Trim();
            if (uid == ImplicitVrLittleEndian.UidString) return ImplicitVrLittleEndian;
            if (uid == ExplicitVrLittleEndian.UidString) return ExplicitVrLittleEndian;
            if (uid == ExplicitVrBigEndianUid || uid == DeflatedUid)
                throw new DicomException(string.Format("Transfer syntax {0} is not supported.", uid));
            return new TransferSyntax(uid);
        }

        public override string ToString()
        {
            return UidString;
        }
    }
}
