/*
 * Holds a snapshot of the robot's state, read from its status file and, for kiosk mode, from a
 * separate system settings file. RefreshAll calls Refresh, which rebuilds the job lists and reads
 * the system values, and then rebuilds the drive and cartridge lists, whose sizes depend on those
 * values. Each list is cleared and refilled in place under a lock on the list itself, and the
 * lookups take the same locks. Numbers that are missing or not numeric are stored as -2, and
 * missing strings as "-2". The control methods write hot folder messages that carry this object's
 * ID as the robot name.
 */
using System;
using System.Collections.Generic;
using Lanbero.Library.IniFiles;
using log4net;

namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public class PrimeraRobotStatus : SDK3_26PrimeraStatusFileObject, IPrimeraStatusFileObject
    {
        #region private variables
        /// <summary>
        /// System settings file; only KioskModeEnabled is read from it, in the section named by ID.
        /// </summary>
        private IniFile _SystemFile;
        #endregion

        #region public variables
        public List<PrimeraSDK3JobStatus> ActiveJobList { private set; get; }
        public List<PrimeraSDK3JobStatus> CompletedJobList { private set; get; }
        /// <summary>
        /// Public fields rebuilt in place, so a caller holding one of these lists sees its contents
        /// change on each refresh; the refresh methods lock the list object itself.
        /// </summary>
        public List<PrimeraDriveStatus> DriveList;
        public List<PrimeraCartridgeStatus> CartridgeList;
        #endregion

        #region private properties

        private string _SystemFileName;
        /// <summary>
        /// These values stay at 0 until the first Refresh; after it, -2 marks a missing or
        /// non-numeric entry.
        /// </summary>
        private Int32 _KioskModeEnabled;
        private string _SystemStatus;
        private string _SysErrorString;
        private Int32 _SysErrorNumber;
        private string _SerialNum;
        private string _DateManf;
        private string _SystemDesc;
        private Int32 _SystemDrives;
        private Int32 _GoodDiscsLaunch;
        private Int32 _GoodDiscsLife;
        private Int32 _BadDiscsLife;
        private Int32 _DiscsInLeftBin;
        private Int32 _DiscsInRightBin;
        #endregion

        #region constructor

        /// <summary>
        /// The lists start empty and the fields keep their defaults; nothing is filled in until
        /// Refresh or RefreshAll runs.
        /// </summary>
        public PrimeraRobotStatus(string thisIndex, string thisID, string thisFilename, string thisSystemFileName)
            : base(thisIndex, thisID, thisFilename, true)
        {
            DriveList = new List<PrimeraDriveStatus>();
            ActiveJobList = new List<PrimeraSDK3JobStatus>();
            CompletedJobList = new List<PrimeraSDK3JobStatus>();
            CartridgeList = new List<PrimeraCartridgeStatus>();

            _SystemFileName = thisSystemFileName;
            _SystemFile = new IniFile(thisSystemFileName);
        }

        #endregion

        #region public methods

        public string SystemFileName
        {
            get { return _SystemFileName; }
        }

        public Int32 KioskModeEnabled
        {
            get { return _KioskModeEnabled; }
        }

        public string SystemStatus
        {
            get { return _SystemStatus; }
        }

        public string SysErrorString
        {
            get { return _SysErrorString; }
        }

        public Int32 SysErrorNumber
        {
            get { return _SysErrorNumber; }
        }

        public string SerialNum
        {
            get { return _SerialNum; }
        }
        public string DateManf
        {
            get { return _DateManf; }
        }

        public string SystemDesc
        {
            get { return _SystemDesc; }
        }

        public Int32 SystemDrives
        {
            get { return _SystemDrives; }
        }

        public Int32 GoodDiscsLaunch
        {
            get { return _GoodDiscsLaunch; }
        }

        public Int32 GoodDiscsLife
        {
            get { return _GoodDiscsLife; }
        }

        public Int32 BadDiscsLife
        {
            get { return _BadDiscsLife; }
        }

        public Int32 DiscsInLeftBin
        {
            get { return _DiscsInLeftBin; }
        }

        public Int32 DiscsInRightBin
        {
            get { return _DiscsInRightBin; }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Builds one drive status per SystemDrives, named Drive0, Drive1 and so on, with the
        /// location taken from the matching DriveLocation entry of the System section. It uses the
        /// count from the last Refresh: before any Refresh the count is 0, and after a failed parse
        /// it is -2. Either way the loop runs zero times, and the method throws with DriveList left
        /// empty.
        /// </summary>
        private void RefreshDrives()
        {
            Int32 i;
            PrimeraDriveStatus thisDrive;

            lock (DriveList)
            {
                DriveList.Clear();
                for (i = 0; i < SystemDrives; i++)
                {
                    thisDrive = new PrimeraDriveStatus("Drive" + Convert.ToString(i), (string)StatusFile.GetEntryValue("System", "DriveLocation" + Convert.ToString(i)), StatusFilename);
                    thisDrive.InitializeFile();
                    thisDrive.Refresh();

                    DriveList.Add(thisDrive);
                }
            }

            if (DriveList.Count == 0)
            {
                throw new Exception("There was no drive found in Primera status file. Cannot continue.");
            }
        }

        private void RefreshCartridges()
        {
            Int32 i;
            PrimeraCartridgeStatus thisCartridge;

            lock (CartridgeList)
            {
                CartridgeList.Clear();
                // Counts cartridges by probing CartridgeType0, CartridgeType1 and so on until one
                // is missing; with CartridgeType0 and CartridgeType2 present but not
                // CartridgeType1, only one cartridge is built.
                for (i = 0; ((string)StatusFile.GetEntryValueWithDefault("System", "CartridgeType" + i.ToString(), "nil") != "nil"); i++)
                {
                    thisCartridge = new PrimeraCartridgeStatus("Cartridge" + Convert.ToString(i), "Cartridge" + Convert.ToString(i), this.StatusFilename);
                    thisCartridge.InitializeFile();
                    thisCartridge.Refresh();
                    CartridgeList.Add(thisCartridge);
                }
            }
        }

        /// <summary>
        /// Rebuilds ActiveJobList with one job status per entry of the job list section, passing on
        /// the entry name, its value and the status file name.
        /// </summary>
        private void RefreshActiveJobs()
        {
            string[] All;
            string thisLine;
            PrimeraSDK3JobStatus thisJob;

            lock (ActiveJobList)
            {
                ActiveJobList.Clear();
                All = StatusFile.GetEntryNames("Joblist");
              
                foreach (String entryName in All)
                {
                    thisLine = (string)StatusFile.GetEntryValue("JobList", entryName);
                    thisJob = new PrimeraSDK3JobStatus(entryName, thisLine, StatusFilename);
                    thisJob.InitializeFile();
                    thisJob.Refresh();
                    ActiveJobList.Add(thisJob);
                }
            }
        }

        /// <summary>
        /// Rebuilds CompletedJobList the same way, one job status per entry of the CompletedJobs section.
        /// </summary>
        private void RefreshCompletedJobs()
        {
            string[] All;
            string thisLine;
            PrimeraSDK3JobStatus thisJob;

            lock (CompletedJobList)
            {
                CompletedJobList.Clear();
                All = StatusFile.GetEntryNames("CompletedJobs");

                foreach (String entryName in All)
                {
                    thisLine = (string)StatusFile.GetEntryValue("CompletedJobs", entryName);
                    thisJob = new PrimeraSDK3JobStatus(entryName, thisLine, StatusFilename);
                    thisJob.InitializeFile();
                    thisJob.Refresh();
                    CompletedJobList.Add(thisJob);
                }
            }
        }

        /// <summary>
        /// Refresh must run before RefreshDrives, because the drive count comes from SystemDrives.
        /// An exception from RefreshDrives stops RefreshCartridges from running, so the cartridge
        /// list keeps its previous contents.
        /// </summary>
        public void RefreshAll()
        {
            Refresh();
            RefreshDrives();
            RefreshCartridges();
        }

        public void Refresh()
        {
            RefreshActiveJobs();
            RefreshCompletedJobs();

            // KioskModeEnabled comes from the system file, in section ID. For example, a missing
            // key gives the default "-2", which parses to -2, and "abc" fails to parse and is also
            // set to -2.
            if (!Int32.TryParse((string)_SystemFile.GetEntryValueWithDefault(ID, "KioskModeEnabled", "-2"), out _KioskModeEnabled))
            {
                _KioskModeEnabled = -2;
            }

            // String values are kept as text, with "-2" when the key is missing.
            _SystemStatus = (string)StatusFile.GetEntryValueWithDefault("System", "SystemStatus", "-2");

            _SysErrorString = (string)StatusFile.GetEntryValueWithDefault("System", "SysErrorString", "-2");
            if (!Int32.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "SysErrorNumber", "-2"), out _SysErrorNumber))
            {
                _SysErrorNumber = -2;
            }

            _SerialNum = (string)StatusFile.GetEntryValueWithDefault("System", "SerialNum", "-2");
            _DateManf = (string)StatusFile.GetEntryValueWithDefault("System", "DateManf", "-2");
            _SystemDesc = (string)StatusFile.GetEntryValueWithDefault("System", "SystemDesc", "-2");
            // SystemDrives also sets how many drives RefreshDrives builds.
            if (!Int32.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "SystemDrives", "-2"), out _SystemDrives))
            {
                _SystemDrives = -2;
            }

            if (!Int32.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "GoodDiscsLaunch", "-2"), out _GoodDiscsLaunch))
            {
                _GoodDiscsLaunch = -2;
            }

            if (!Int32.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "GoodDiscsLife", "-2"), out _GoodDiscsLife))
            {
                _GoodDiscsLife = -2;
            }

            if (!Int32.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "BadDiscsLife", "-2"), out _BadDiscsLife))
            {
                _BadDiscsLife = -2;
            }

            if (!Int32.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "DiscsInLeftBin", "-2"), out _DiscsInLeftBin))
            {
                _DiscsInLeftBin = -2;
            }

            if (!Int32.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "DiscsInRightBin", "-2"), out _DiscsInRightBin))
            {
                _DiscsInRightBin = -2;
            }
        }

        /// <summary>
        /// Copies the state, load disc details and start and finish times into a new
        /// PrimeraJobInfo, so callers never hold the status object itself.
        /// </summary>
        private PrimeraJobInfo ConvertToGeneralPrimeraStatus(PrimeraSDK3JobStatus thisJobStatus)
        {
            PrimeraJobInfo thisJobInfo = new PrimeraJobInfo();

            thisJobInfo.CurrentStatus = thisJobStatus.CurrentStatus;
            thisJobInfo.LoadDiscState = thisJobStatus.LoadDiscState;
            thisJobInfo.LoadDiscDrive = thisJobStatus.LoadDiscDrive;

            thisJobInfo.TimeCompleted = thisJobStatus.TimeCompleted;
            thisJobInfo.TimeStarted = thisJobStatus.TimeStarted;

            thisJobInfo.JobState = thisJobStatus.JobState;

            return thisJobInfo;
        }

        #endregion
        #region public methods

        /// <summary>
        /// Searches the active list first, then the completed list, and returns the first job whose
        /// ID matches, or null if none does; only one list is locked at a time.
        /// </summary>
        public PrimeraJobInfo GetJobByName(string JobName)
        {
            lock (ActiveJobList)
            {
                foreach (PrimeraSDK3JobStatus thisJob in ActiveJobList)
                {
                    if (thisJob.ID == JobName)
                    {
                        return ConvertToGeneralPrimeraStatus(thisJob);
                    }
                }
            }
			
            lock (CompletedJobList)
            {
                foreach (PrimeraSDK3JobStatus thisJob in CompletedJobList)
                {
                    if (thisJob.ID == JobName)
                    {
                        return ConvertToGeneralPrimeraStatus(thisJob);
                    }
                }
            }

            return null;
        }

		/// <summary>
		/// Searches only the active list; returns null when no job matches.
		/// </summary>
		public PrimeraJobInfo GetActiveJobByID(string JobID)
		{
			lock (ActiveJobList)
			{
				foreach (PrimeraSDK3JobStatus thisJob in ActiveJobList)
				{
					if (thisJob.ID == JobID)
					{
						return ConvertToGeneralPrimeraStatus(thisJob);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Searches only the completed list; returns null when no job matches.
		/// </summary>
		public PrimeraJobInfo GetCompletedJobByID(string JobID)
		{
			lock (CompletedJobList)
			{
				foreach (PrimeraSDK3JobStatus thisJob in CompletedJobList)
				{
					if (thisJob.ID == JobID)
					{
						return ConvertToGeneralPrimeraStatus(thisJob);
					}
				}
			}

			return null;
		}

        public Int32 GetActualSystemErrorNumber()
        {
            return -2;
        }

        /// <summary>
        /// Returns the count from the last Refresh, or -2 when the entry was missing or not
        /// numeric.
        /// </summary>
        public Int32 GetDiscsInLeftBin()
        {
            return DiscsInLeftBin;
        }

        public Int32 GetDiscsInRightBin()
        {
            return DiscsInRightBin;
        }

        /// <summary>
        /// Writes CheckBins.ptm into the given hot folder with ID as the robot name.
        /// </summary>
        public void CheckBins(string hotFolderPath)
        {
            PrimeraMessages.CheckBinsMessage(hotFolderPath, ID);
        }

        /// <summary>
        /// Set and clear both write Kiosk.ptm, so the later call's value is the one left in the
        /// folder.
        /// </summary>
        public void SetKioskMode(string hotFolderPath)
        {
            PrimeraMessages.SetKioskModeMessage(hotFolderPath, ID);
        }

        public void ClearKioskMode(string hotFolderPath)
        {
            PrimeraMessages.ClearKioskModeMessage(hotFolderPath, ID);
        }

        #endregion

        private static ILog Logger = LogManager.GetLogger(typeof(PrimeraRobotStatus));
    }
}
