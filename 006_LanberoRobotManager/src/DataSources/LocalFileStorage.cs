/*
 * Writes a DICOM dataset to disk under a storage root, in a folder named after its study instance
 * UID and a file named after its SOP instance UID. The DicomMessage overload validates the UIDs,
 * wraps the message in a DicomFile with file meta information and hands it to the DicomFile
 * overload. That overload repeats the UID checks, picks a file name that does not collide with an
 * existing file, creates the folder if needed, saves the file and returns its full path.
 */
using System;
using ClearCanvas.Dicom;
using System.IO;
using System.Linq.Expressions;


namespace Lanbero.RobotManager.DataSources
{
    public static class LocalFileStorage
    {
        /// <summary>
        /// Does NOT remove DicomAttributeCollection.
        /// </summary>
        public static string Store(DicomMessage message, string storageRoot)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            if (string.IsNullOrEmpty(storageRoot))
            {
                throw new ArgumentNullException("storageLocation", "storageRoot is not valid.");
            }

            DicomUid studyInstanceUid;
            // TryGetUid(0, ...) reads the first value of the attribute and returns false when
            // there is none, which stops the store before any file is built.
            if (!message.DataSet[DicomTags.StudyInstanceUid].TryGetUid(0, out studyInstanceUid))
            {
                throw new Exception("Failed to store SopInstance with empty StudyInstanceUid-Attribute.");
            }

            DicomUid seriesInstanceUid;
            if (!message.DataSet[DicomTags.SeriesInstanceUid].TryGetUid(0, out seriesInstanceUid))
            {
                throw new Exception("Failed to store SopInstance with empty SeriesInstanceUid-Attribute.");
            }

            DicomUid sopInstanceUid;
            if (!message.DataSet[DicomTags.SopInstanceUid].TryGetUid(0, out sopInstanceUid))
            {
                throw new Exception("Failed to store SopInstance with empty SopInstanceUid-Attribute.");
            }

            // Save message to files
            var file = new DicomFile(message, storageRoot)
            {
                TransferSyntaxUid = message.TransferSyntax.UidString,
                MediaStorageSopInstanceUid = sopInstanceUid.UID,
                ImplementationClassUid = DicomImplementation.ClassUID.UID,
                ImplementationVersionName = DicomImplementation.Version,
                SourceApplicationEntityTitle = "RobotManager 3",
				MediaStorageSopClassUid = message.SopClass.Uid
            };

            // The DicomFile overload repeats these checks, so a DicomFile passed in directly is
            // validated the same way.
            return Store(file, storageRoot);
        }

		public static string Store(DicomFile dicomFile, string storageRoot)
		{
			if(dicomFile == null)
			{
                throw new ArgumentNullException("dicomFile");
			}
			if (string.IsNullOrEmpty(storageRoot))
			{
				throw new ArgumentNullException("storageLocation", "storageRoot is not valid.");
			}

		    var destinationFilepath = storageRoot;

			string filepath = string.Empty;

            DicomUid studyInstanceUid;
			if (!dicomFile.DataSet[DicomTags.StudyInstanceUid].TryGetUid(0, out studyInstanceUid))
			{
                throw new Exception("Failed to store SopInstance with empty StudyInstanceUid-Attribute.");
			}

			DicomUid seriesInstanceUid;
			if (!dicomFile.DataSet[DicomTags.SeriesInstanceUid].TryGetUid(0, out seriesInstanceUid))
			{
                throw new Exception("Failed to store SopInstance with empty SeriesInstanceUid-Attribute.");
			}
        
			DicomUid sopInstanceUid;
			if (!dicomFile.DataSet[DicomTags.SopInstanceUid].TryGetUid(0, out sopInstanceUid))
			{
                throw new Exception("Failed to store SopInstance with empty SopInstanceUid-Attribute.");
			}

	        destinationFilepath = Path.Combine(destinationFilepath, studyInstanceUid.UID);

			filepath = Path.Combine(destinationFilepath, sopInstanceUid.UID + ".dcm");
			// search for potential duplicates and adjust filename if necessary
			int duplicateReIndex = 1;
			while (File.Exists(filepath))
			{
				filepath = Path.Combine(destinationFilepath, string.Format("{0}({1}).dcm", sopInstanceUid.UID, duplicateReIndex));
				duplicateReIndex++;
			}

			// The folder is created only after the name search; when the folder is new, the search
			// found no file and kept the plain name.
			if(!Directory.Exists(destinationFilepath))
			{
				Directory.CreateDirectory(destinationFilepath);
			}

			dicomFile.Save(filepath, DicomWriteOptions.Default);
			// The returned path is the one actually written, including any (n) suffix.
			return filepath;
		}
    }
}
