/*
 * Turns a list of DICOM file paths into SopInstance records and announces each one through the
 * NewData event, tagged with the client and medium type given at construction. For each file, it
 * loads the file, copies its patient, study, series and instance identifiers and its size on disk
 * into a new SopInstance, and raises the event. A file that fails at any step is logged with Trace
 * and skipped, so one bad file does not stop the rest.
 */
using Lanbero.RobotManager.Server.Entities;
#pragma warning disable 1591   

namespace Lanbero.RobotManager.Server
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using ClearCanvas.Dicom;

    [Obsolete]
    public class FileListDataSource : IDataSource
    {
        public FileListDataSource(Client client, MediumType mediumType)
        {
            if(client == null)
            {
                throw new ArgumentNullException("client");
            }
            if(mediumType == null)
            {
                throw new ArgumentNullException("mediumType");
            }

            Client = client;
            MediumType = mediumType;
        }

        #region IDataSource Members

        public void Process(IEnumerable<string> filepaths)
        {
            if (filepaths == null)
            {
                throw new ArgumentNullException("filepaths");
            }

            foreach (var filepath in filepaths)
            {
                try
                {
                    var dicomFile = new DicomFile(filepath);
                    // StorePixelDataReferences keeps references to the pixel data instead of
                    // reading it into memory, so only header values are pulled here.
                    dicomFile.Load(DicomReadOptions.Default | DicomReadOptions.StorePixelDataReferences);

                    var sopInstance = new SopInstance();
                    sopInstance.FilePath = filepath;
                    // ThumbnailPath points at the DICOM file itself.
                    sopInstance.ThumbnailPath = filepath;

                    sopInstance.PatientName = dicomFile.DataSet[DicomTags.PatientsName].GetString(0, null);
                    // PatientId falls back to an empty string when absent, while the other fields
                    // fall back to null.
                    sopInstance.PatientId = dicomFile.DataSet[DicomTags.PatientId].GetString(0, "");
                    sopInstance.StudyInstanceUid = dicomFile.DataSet[DicomTags.StudyInstanceUid].GetString(0, null);
                    sopInstance.SeriesInstanceUid = dicomFile.DataSet[DicomTags.SeriesInstanceUid].GetString(0, null);
                    sopInstance.SopInstanceUid = dicomFile.DataSet[DicomTags.SopInstanceUid].GetString(0, null);

					var fileInfo = new FileInfo(filepath);
					if (fileInfo != null) {
						sopInstance.SizeOnDisk = fileInfo.Length;
						// UncompressedSize is also set to the file length, so for a compressed
						// file it equals SizeOnDisk rather than the decoded size.
						sopInstance.UncompressedSize = fileInfo.Length;
					} else {
						sopInstance.SizeOnDisk = null;
						sopInstance.UncompressedSize = null;
					}

                    // metadata is null for every event raised from here.
                    OnNewData(Client, MediumType, sopInstance, null);
                }
                catch (Exception ex)
                {
                    // Any exception, whether from loading or from a NewData handler, lands here,
                    // and the loop continues with the next path.
                    System.Diagnostics.Trace.TraceError("Could not process file {0}: {1}", filepath, ex);
                }
            }
        }

        public event EventHandler<DataEventArgs> NewData;
        private void OnNewData(Client client, MediumType mediumType, SopInstance sopInstance, Dictionary<string, object> metadata)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a NullReferenceException.
            var newData = NewData;
            if (newData == null)
            {
                return;
            }
            newData(this, new DataEventArgs(client, mediumType, sopInstance, metadata));
        }
        
        #endregion

        #region properties

        public Client Client { get; private set; }
        public MediumType MediumType { get; private set; }
        #endregion
    }
}
