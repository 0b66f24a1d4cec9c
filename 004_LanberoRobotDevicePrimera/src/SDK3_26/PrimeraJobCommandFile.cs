/*
 * Writes job request files for the robot: each request is a text file named after the job id with
 * the .JRQ extension, holding one Name=Value line per field. The base constructor opens the file
 * and writes ClientID and JobID at once. A subclass then sets the fields it needs, writes them in
 * its own order and closes the file. Fields a subclass never writes stay out of the file.
 */
using System;
using System.IO;

namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public struct CommandFileField
    {
        public string Name
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        public CommandFileField(String thisName)
            : this()
        {
            Name = thisName;
            // Starts empty, so a field that is written without being set comes out as "Name=";
            // only null keeps it out of the file.
            Value = "";
        }

    }

    public abstract class PrimeraJobCommandFile
    {
        #region private variables

        /// <summary>
        /// Left open by the base constructor; each subclass must close it after writing its fields.
        /// </summary>
        protected TextWriter JobFile;

        #endregion

        #region protected variables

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

        #endregion

        #region constructor

        protected PrimeraJobCommandFile(string thisSharedFolder, string thisJobID)
        {
            _HotFolder.Value = thisSharedFolder;
            _JobID.Value = thisJobID;
            _ClientID.Value = Lanbero.RobotDevice.Primera.Properties.PrimeraSettings.Default.Client_ID;

            // For example, folder C:\Hot and job id V01 give C:\Hot\V01.JRQ; an existing file of
            // that name is overwritten.
            _FileName = Path.Combine(thisSharedFolder, thisJobID + ".JRQ");
            JobFile = new StreamWriter(_FileName);
            
            // Calls the base Commit, so ClientID and JobID are always the first two lines of every
            // request.
            Commit();
        }

        #endregion

        #region protected methods

        protected void Write(String thisKey, ref String thisValue)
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

        #endregion

        #region public properties

                    
		/// <summary>
		/// Lists files named JobID.* in the hot folder and returns the extension of the first one,
		/// such as ".JRQ". With no match, files[0] throws; with several matches, which one comes
		/// first depends on the file system.
		/// </summary>
		public string FileEnding
		{ 
			get
			{
				DirectoryInfo info = new DirectoryInfo(_HotFolder.Value);
				FileInfo [] files = info.GetFiles(_JobID.Value + ".*");
				return files[0].Extension;
			}
		}
		#endregion

        
    }
}
