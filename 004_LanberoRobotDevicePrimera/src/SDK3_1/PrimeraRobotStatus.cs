/*
 * Reads one robot's status file into drive, cartridge and job lists and into plain system values,
 * and writes hot-folder commands addressed to that robot. The lists, the status values and the
 * robot ID come from the inherited StatusFile, StatusFilename and ID. KioskModeEnabled is the
 * exception: it is read from a separate system-wide file. Callers in this document call
 * InitializeFile before refreshing. RefreshAll needs Refresh to run before RefreshDrives, because
 * the drive count comes from SystemDrives. Each list is cleared and refilled while its own lock is
 * held, and the job lookups take the same locks, so a lookup never sees a half-built list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbero.RobotDevice.Primera.SDK3_25;
using Lanbero.Library.IniFiles;
using log4net;

namespace Lanbero.RobotDevice.Primera.SDK3_1 {
    public class PrimeraRobotStatus : SDK3_1PrimeraStatusFileObject, IPrimeraStatusFileObject {
		private static ILog Logger = LogManager.GetLogger(typeof(PrimeraRobotStatus));

        /// <summary>
        /// The system-wide status file given to the constructor; it is read only for this robot's
        /// KioskModeEnabled, under a section named by ID.
        /// </summary>
        private IniFile _SystemFile;
        /// <summary>
        /// Rebuilt only by RefreshDrives, which RefreshAll calls; Refresh alone leaves it as it
        /// was.
        /// </summary>
        public List<PrimeraDriveStatus> DriveList;
        /// <summary>
        /// The job lists are refilled on every Refresh and serve as lock objects for the lookup
        /// methods.
        /// </summary>
        public List<PrimeraSDK3JobStatus> ActiveJobList { get; private set; }
        public List<PrimeraSDK3JobStatus> CompletedJobList { get; private set; }
        public List<PrimeraCartridgeStatus> CartridgeList;

        //system variables
        private string _SystemFileName;
        /// <summary>
        /// Numeric fields hold -2 when their key is missing or is not an integer, and string fields
        /// hold "-2" when their key is missing, so callers test for -2 rather than null.
        /// </summary>
        private int _KioskModeEnabled;
        private string _SystemStatus;
        private string _SysErrorString;
        private int _SysErrorNumber;
        private string _SerialNum;
        private string _DateManf;
        private string _SystemDesc;
        private int _SystemDrives;
        private int _GoodDiscsLaunch;
        private int _GoodDiscsLife;
        private int _BadDiscsLife;
        private int _DiscsInLeftBin;
        private int _DiscsInRightBin;

        public string SystemFileName { get { return _SystemFileName; } }
        public int KioskModeEnabled { get { return _KioskModeEnabled; } }
        public string SystemStatus { get { return _SystemStatus; } }
        public string SysErrorString { get { return _SysErrorString; } }
        public int SysErrorNumber { get { return _SysErrorNumber; } }
        public string SerialNum { get { return _SerialNum; } }
        public string DateManf { get { return _DateManf; } }
        public string SystemDesc { get { return _SystemDesc; } }
        public int SystemDrives { get { return _SystemDrives; } }
        public int GoodDiscsLaunch { get { return _GoodDiscsLaunch; } }
        public int GoodDiscsLife { get { return _GoodDiscsLife; } }
        public int BadDiscsLife { get { return _BadDiscsLife; } }
        public int DiscsInLeftBin { get { return _DiscsInLeftBin; } }
        public int DiscsInRightBin { get { return _DiscsInRightBin; } }

        /// <summary>
        /// thisFilename is this robot's own status file; thisSystemFileName is the shared file that
        /// PrimeraSystemStatus passes in as its own StatusFilename.
        /// </summary>
        public PrimeraRobotStatus(String thisIndex, string thisID, string thisFilename, string thisSystemFileName) 
            : base(thisIndex, thisID, thisFilename, true)
        {
            DriveList = new List<PrimeraDriveStatus>();
            ActiveJobList = new List<PrimeraSDK3JobStatus>();
            CompletedJobList = new List<PrimeraSDK3JobStatus>();
            CartridgeList = new List<PrimeraCartridgeStatus>();

            _SystemFileName = thisSystemFileName;
            _SystemFile = new IniFile(thisSystemFileName);
        }

        /// <summary>
        /// Builds one drive per SystemDrives count, so Refresh must already have parsed that value.
        /// For example, if SystemDrives is missing, it holds -2, the loop runs zero times, and the
        /// method throws.
        /// </summary>
        private void RefreshDrives() {
            lock (DriveList) {

                DriveList.Clear();
                for (int i = 0; i < this.SystemDrives; i++)
                {
                    // Each drive is indexed "Drive0", "Drive1" and so on, and its ID is the
                    // DriveLocation value with the same index in the System section.
                    PrimeraDriveStatus drive = new PrimeraDriveStatus("Drive" + Convert.ToString(i),
                        (string)StatusFile.GetEntryValue("System", "DriveLocation" + Convert.ToString(i)),
                        StatusFilename);
                    drive.InitializeFile();
                    drive.Refresh();
                    DriveList.Add(drive);
                }
            }
            // The check runs outside the lock, after the list is complete; an empty list stops
            // RefreshAll before cartridges are read.
            if (DriveList.Count == 0)
            {
                throw new Exception("There was no drive found in Primera status file. Cannot continue.");
            }

        }

        private void RefreshCartridges() {
            lock (CartridgeList) {
                CartridgeList.Clear();
                // Cartridge keys must run without gaps from 0. If CartridgeType0 and
                // CartridgeType2 exist but CartridgeType1 does not, only one cartridge is built; a
                // value of literally "nil" also ends the loop.
                for (int i = 0; ((string)StatusFile.GetEntryValueWithDefault("System", "CartridgeType" + i.ToString(), "nil") != "nil") ; i++)
                {
                    // "Cartridge" plus the index is passed as both the index and the ID.
                    PrimeraCartridgeStatus catidge = new PrimeraCartridgeStatus("Cartridge" + Convert.ToString(i), "Cartridge" + Convert.ToString(i), StatusFilename);
                    catidge.InitializeFile();
                    catidge.Refresh();
                    CartridgeList.Add(catidge);
                }
            }
        }

        /// <summary>
        /// Each entry name in the job list becomes the job's ID, and its value is the job's own
        /// file name.
        /// </summary>
        private void RefreshActiveJobs() {
            lock (ActiveJobList) {
                ActiveJobList.Clear();
                // Every Refresh starts from an empty list, so jobs whose entries are gone from the
                // file disappear from the list.
                string[] joblist = StatusFile.GetEntryNames("Joblist");
                foreach (string thisKey in joblist) {
                    string thisJobFilename = (string)StatusFile.GetEntryValue("JobList", thisKey);
                    PrimeraSDK3JobStatus thisJob = new PrimeraSDK3JobStatus(thisKey, thisJobFilename, StatusFilename);
                    thisJob.InitializeFile();
                    thisJob.Refresh();
                    ActiveJobList.Add(thisJob);
                }
            }
        }

        /// <summary>
        /// Fills CompletedJobList from the entries of the CompletedJobs section.
        /// </summary>
        private void RefreshCompletedJobs() {
            lock (CompletedJobList) {
                CompletedJobList.Clear();
                string[] joblist = StatusFile.GetEntryNames("CompletedJobs");
                foreach (string thisKey in joblist) {
                    string thisJobFilename = (string)StatusFile.GetEntryValue("CompletedJobs", thisKey);
                    PrimeraSDK3JobStatus thisJob = new PrimeraSDK3JobStatus(thisKey, thisJobFilename, StatusFilename);
                    thisJob.InitializeFile();
                    thisJob.Refresh();
                    CompletedJobList.Add(thisJob);
                }
            }
        }

        /// <summary>
        /// Refresh runs first because RefreshDrives depends on the SystemDrives value it parses.
        /// </summary>
        public void RefreshAll() {
            this.Refresh();
            RefreshDrives();
            RefreshCartridges();
        }
		
		/// <summary>
		/// Re-reads jobs and system values only; drives and cartridges keep whatever the last
		/// RefreshAll built.
		/// </summary>
		public void Refresh() {
			this.RefreshActiveJobs();
			this.RefreshCompletedJobs();

            //system variables
            if (!int.TryParse((string)_SystemFile.GetEntryValueWithDefault(this.ID, "KioskModeEnabled", "-2"), out _KioskModeEnabled))
                _KioskModeEnabled = -2;


            // String values fall back to the text "-2" when the key is missing.
            _SystemStatus = (string)this.StatusFile.GetEntryValueWithDefault("System", "SystemStatus", "-2");
            _SysErrorString = (string)this.StatusFile.GetEntryValueWithDefault("System", "SysErrorString", "-2");
            if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "SysErrorNumber", "-2"), out _SysErrorNumber))
                _SysErrorNumber = -2;
            _SerialNum = (string)this.StatusFile.GetEntryValueWithDefault("System", "SerialNum", "-2");
            _DateManf = (string)this.StatusFile.GetEntryValueWithDefault("System", "DateManf", "-2");
            _SystemDesc = (string)this.StatusFile.GetEntryValueWithDefault("System", "SystemDesc", "-2");
            // This value decides how many drives RefreshDrives builds.
            if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "SystemDrives", "-2"), out _SystemDrives))
                _SystemDrives = -2;
            if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "GoodDiscsLaunch", "-2"), out _GoodDiscsLaunch))
                _GoodDiscsLaunch = -2;
            if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "GoodDiscsLife", "-2"), out _GoodDiscsLife))
                _GoodDiscsLife = -2;
            if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "BadDiscsLife", "-2"), out _BadDiscsLife))
                _BadDiscsLife = -2;
            if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "DiscsInLeftBin", "-2"), out _DiscsInLeftBin))
                _DiscsInLeftBin = -2;
            if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "DiscsInRightBin", "-2"), out _DiscsInRightBin))
                _DiscsInRightBin = -2;

		}

		#region Status Retrieval Methods


        /// <summary>
        /// Returns a new PrimeraJobInfo with six fields taken from the job status, so callers never
        /// receive the internal job object itself.
        /// </summary>
        private PrimeraJobInfo ConvertToGeneralPrimeraStatus(PrimeraSDK3JobStatus thisJobStatus) {
            PrimeraJobInfo output = new PrimeraJobInfo();

            output.CurrentStatus = thisJobStatus.CurrentStatus;
            output.LoadDiscState = thisJobStatus.LoadDiscState;
            output.LoadDiscDrive = thisJobStatus.LoadDiscDrive;
            output.TimeCompleted = thisJobStatus.TimeCompleted;
            output.TimeStarted = thisJobStatus.TimeStarted;
            output.JobState = thisJobStatus.JobState;
            
            return output;
        }

        /// <summary>
        /// Retrieve a single job, given the Job identifier.
        /// </summary>
        /// <param name="JobName">Identifier for the Job. String is in the form of "JOB#" where # is the unqiue identifier. 
        /// This is used as the IniFile key for the job and given to the application when it creates the JOB</param>
        /// <returns>PrimeraJobInfo object containing detailed job data</returns>
        public PrimeraJobInfo GetJobByName(string JobName)
        {
            
            // Active jobs are searched first, so if an ID appears in both lists, the active entry
            // wins.
            lock (this.ActiveJobList)
            {
					foreach (PrimeraSDK3JobStatus job in this.ActiveJobList) {
						if (job.ID == JobName) {
							return ConvertToGeneralPrimeraStatus(job);
						}
					}
            }
            lock (this.CompletedJobList)
            {
					foreach (PrimeraSDK3JobStatus job in this.CompletedJobList) {
						if (job.ID == JobName) {
							return ConvertToGeneralPrimeraStatus(job);
						}
					}
					// Null means the ID was found in neither list.
					return null;
            }
        }

        /// <summary>
        /// Retrieve a specific job from the active job list, given the JobID
        /// </summary>
        /// <param name="JobID">Identifier for the Job. String is in the form of "JOB#" where # is the unqiue identifier. 
        /// This is used as the IniFile key for the job and given to the application when it creates the JOB</param>
        /// <returns>PrimeraJobInfo object containing detailed job data</returns>
        public PrimeraJobInfo GetActiveJobByID(string JobID)
        {
            lock (this.ActiveJobList)
            {
					foreach (PrimeraSDK3JobStatus job in this.ActiveJobList) {
						if (job.ID == JobID) {
							return ConvertToGeneralPrimeraStatus(job);
						}
					}
				return null;
            }
        }

        /// <summary>
        /// Retrieve a specific job from the completed job list, given the JobID
        /// </summary>
        /// <param name="JobID">Identifier for the Job. String is in the form of "JOB#" where # is the unqiue identifier. 
        /// This is used as the IniFile key for the job and given to the application when it creates the JOB</param>
        /// <returns>PrimeraJobInfo object containing detailed job data</returns>
        public PrimeraJobInfo GetCompletedJobByID(string JobID)
        {
            lock (this.CompletedJobList)
            {
					foreach (PrimeraSDK3JobStatus job in this.CompletedJobList) {
						if (job.ID == JobID) {
							return ConvertToGeneralPrimeraStatus(job);
						}
					}
					return null;
            }
        }

		/// <summary>
		/// Always returns the -2 sentinel; the system-level version in PrimeraSystemStatus reads
		/// SysErrorNumber directly instead of calling this.
		/// </summary>
		public int GetActualSystemErrorNumber() {
            return -2;

		}

        /// <summary>
        /// The value comes from the last Refresh and is -2 if the key was missing.
        /// </summary>
        public int GetDiscsInLeftBin() {
            return this.DiscsInLeftBin;
        }

		public int GetDiscsInRightBin() {
            return this.DiscsInRightBin;

		}
		#endregion

		#region Control Methods
        /// <summary>
        /// Only writes the command file, addressed to this robot's ID; the new bin counts reach
        /// this object through a later Refresh.
        /// </summary>
        public void CheckBins(String hotFolderPath)
        {
            PrimeraMessages.CheckBinsMessage(hotFolderPath, this.ID);
        }

        public void SetKioskMode(String hotFolderPath)
        {
            PrimeraMessages.SetKioskModeMessage(hotFolderPath, this.ID);
        }

        public void ClearKioskMode(String hotFolderPath)
        {
            PrimeraMessages.ClearKioskModeMessage(hotFolderPath, this.ID);
        }
        #endregion
    }


}
