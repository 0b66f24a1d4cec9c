/*
 * Builds a robot job request file in the shared hot folder. The constructor opens JobID.JRQ in
 * that folder and at once writes the ClientID and JobID lines. A derived class then sets more
 * CommandFileField values, writes them with its own Commit and closes JobFile. Each field becomes
 * a Name=Value line, and a null value writes no line. FileEnding finds the job's file again by its
 * JobID, whatever extension it carries at that moment.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25
{
    using System.IO;

    /// <summary>
    ///   This class creates a command file with the designated filename, tailored to the device.
    /// </summary>

    public abstract class PrimeraJobCommandFile
    {
        protected CommandFileField _BinID = new CommandFileField("BinID");
        protected CommandFileField _BurnSpeed = new CommandFileField("BurnSpeed");
        protected CommandFileField _ClientID = new CommandFileField("ClientID");
        protected CommandFileField _CloseDisc = new CommandFileField("CloseDisc");
        protected CommandFileField _CreateSubFolders = new CommandFileField("CreateSubFolders");
        protected CommandFileField _Copies = new CommandFileField("Copies");
        protected CommandFileField _Data = new CommandFileField("Data");
        protected CommandFileField _DeleteFiles = new CommandFileField("DeleteFiles");

        protected CommandFileField _DiscType = new CommandFileField("DiscType");
        protected CommandFileField _DriveID = new CommandFileField("DriveID");

        protected string _FileName = "";

        protected CommandFileField _HotFolder = new CommandFileField("HotFolder");
        protected CommandFileField _Importance = new CommandFileField("Importance");
        protected CommandFileField _JobID = new CommandFileField("JobID");
        protected CommandFileField _NotifyClient = new CommandFileField("NotifyClient");
        protected CommandFileField _PrintLabel = new CommandFileField("PrintLabel");
        protected CommandFileField _ReadDataFormat = new CommandFileField("ReadDataFormat");
        protected CommandFileField _ReadDataTo = new CommandFileField("ReadDataTo");
        protected CommandFileField _RejectIfNotBlank = new CommandFileField("RejectIfNotBlank");
        protected CommandFileField _VerifyDisc = new CommandFileField("VerifyDisc");
        protected CommandFileField _VolumeName = new CommandFileField("VolumeName");
        /// <summary>
        /// Stays open after the constructor returns so derived classes can append lines; written
        /// text may wait in the writer's buffer until the writer is closed.
        /// </summary>
        protected TextWriter JobFile;

        protected PrimeraJobCommandFile(string thisSharedFolder, string thisJobID)
        {
            _HotFolder.Value = thisSharedFolder;
            _JobID.Value = thisJobID;
            _ClientID.Value = Lanbero.RobotDevice.Primera.Properties.PrimeraSettings.Default.Client_ID;
            // For folder C:\Hot and job V1 the path is C:\Hot\V1.JRQ; a file already there under
            // that name is overwritten.
            _FileName = Path.Combine(thisSharedFolder, thisJobID + ".JRQ");
            JobFile = new StreamWriter(_FileName);
            // Commit is not virtual, so this call always runs the base version and writes only
            // ClientID and JobID, ahead of any derived field.
            Commit();
        }

        /// <summary>
        /// Same rule as WriteField for a bare key and value: a null value writes nothing.
        /// </summary>
        protected void Write(string thisKey, ref string thisValue)
        {
            if (thisValue != null)
            {
                JobFile.WriteLine(thisKey + "=" + thisValue);
            }
        }

        protected void WriteField(CommandFileField thisField)
        {
            if (thisField.Value != null)
            {
                JobFile.WriteLine(thisField.Name + "=" + thisField.Value);
            }
        }

        protected void Commit()
        {
            WriteField(_ClientID);
            WriteField(_JobID);
        }

        public string FileEnding
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(_HotFolder.Value);
                // Matches any file named JobID with any extension and returns the first one's
                // extension with its dot, such as .JRQ; when no file matches, the array is empty
                // and indexing it throws IndexOutOfRangeException.
                FileInfo[] files = dir.GetFiles(this._JobID.Value + ".*");

                return files[0].Extension;
            }
        }
    }
}
