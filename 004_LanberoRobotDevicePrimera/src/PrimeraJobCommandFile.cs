/*
 * Base for job request files. The constructor creates <JobID>.JRQ in the hot folder, keeps the
 * writer open in JobFile and writes ClientID, then JobID, at once. Subclasses set field values,
 * write them with their own Commit and close JobFile. WriteField skips a field whose Value is
 * null, but a field left at its default "" is written as "Name=".
 */
using System.IO;

namespace Lanbero.RobotDevice.Primera
{
    /// <summary>
    /// A struct: subclasses set Value directly on the stored fields, which works because they are
    /// fields; through a property that assignment would not compile.
    /// </summary>
    public struct CommandFileField
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public CommandFileField(string thisName)
            : this()
        {
            Name = thisName;
            Value = "";
        }
    }

    public abstract class PrimeraJobCommandFile
    {
        protected TextWriter JobFile;

        protected string _FileName = "";

        protected CommandFileField _HotFolder = new CommandFileField("HotFolder");
        protected CommandFileField _JobID = new CommandFileField("JobID");
        protected CommandFileField _ClientID = new CommandFileField("ClientID");
        protected CommandFileField _Importance = new CommandFileField("Importance");
        protected CommandFileField _DiscType = new CommandFileField("DiscType");
        protected CommandFileField _Data = new CommandFileField("Data");
        protected CommandFileField _DeleteFiles = new CommandFileField("DeleteFiles");
        protected CommandFileField _CloseDisc = new CommandFileField("CloseDisc");
        protected CommandFileField _Copies = new CommandFileField("Copies");
        protected CommandFileField _PrintLabel = new CommandFileField("PrintLabel");
        protected CommandFileField _VolumeName = new CommandFileField("VolumeName");
        protected CommandFileField _BurnSpeed = new CommandFileField("BurnSpeed");
        protected CommandFileField _VerifyDisc = new CommandFileField("VerifyDisc");
        protected CommandFileField _RejectIfNotBlank = new CommandFileField("RejectIfNotBlank");
        protected CommandFileField _NotifyClient = new CommandFileField("NotifyClient");
        protected CommandFileField _ReadDataTo = new CommandFileField("ReadDataTo");
        protected CommandFileField _ReadDataFormat = new CommandFileField("ReadDataFormat");
        protected CommandFileField _CreateSubFolders = new CommandFileField("CreateSubFolders");
        protected CommandFileField _BinID = new CommandFileField("BinID");
        protected CommandFileField _DriveID = new CommandFileField("DriveID");

        protected PrimeraJobCommandFile(string thisSharedFolder, string thisJobID)
        {
            _HotFolder.Value = thisSharedFolder;
            _JobID.Value = thisJobID;
            // ClientID comes from application settings, so every job carries the same value.
            _ClientID.Value = Properties.PrimeraSettings.Default.Client_ID;

            // Open file and write ClientID and JobID
            _FileName = Path.Combine(thisSharedFolder, thisJobID + ".JRQ");

            // An existing file with the same job ID is overwritten.
            JobFile = new StreamWriter(_FileName);
            // Commit is not virtual and subclasses hide it with new, so this call always runs the
            // base version, and the header is only ClientID and JobID.
            Commit();
        }

        /// <summary>
        /// Writes key=value only for non-null values; the ref parameter is never changed.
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
                // Returns the extension of the first hot-folder file named JobID with any
                // extension, so "Job1.JRQ" gives ".JRQ". With no match, Files[0] throws
                // IndexOutOfRangeException; with several matches, the pick follows file system
                // order.
                DirectoryInfo d = new DirectoryInfo(_HotFolder.Value);
                FileInfo[] Files = d.GetFiles(_JobID.Value + ".*");
                return Files[0].Extension;
            }
        }
    }
}
