/*
 * Holds one robot's state, read from two INI files: its own status file, loaded into StatusFile by
 * InitializeFile, and the system status file, used only for KioskModeEnabled in the section named
 * by ID. RefreshAll updates jobs and scalar values, then drives and cartridges; Refresh skips the
 * last two. Each list is cleared and refilled under a lock on itself, and the lookups take the
 * same lock, so they never see a half-built list. Missing values read as -2, or as the text "-2"
 * for strings. Bin and kiosk commands go out as hot-folder messages.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25
{
    using log4net;
    using Lanbero.Library.IniFiles;
    using System;
    using System.Collections.Generic;

    public class PrimeraRobotStatus : SDK3_25PrimeraStatusFileObject, IPrimeraStatusFileObject
    {
        /// <summary>
        /// Opened once in the constructor on the system status file and never replaced, unlike
        /// StatusFile, which InitializeFile reassigns.
        /// </summary>
        IniFile _SystemFile;

        public List<PrimeraSDK3JobStatus> ActiveJobList { get; private set; }

        /// <summary>
        /// Public and rebuilt under its lock in RefreshDrives; PrimeraSystemStatus.CanGetNewJob
        /// reads its Count.
        /// </summary>
        public List<PrimeraDriveStatus> DriveList;

        public List<PrimeraCartridgeStatus> CartridgeList;

        public List<PrimeraSDK3JobStatus> CompletedJobList { get; private set; }
        /// <summary>
        /// Each property returns the value from the last Refresh; before any Refresh the numbers
        /// are 0 and the strings null.
        /// </summary>
        public System.String SystemFileName { get { return _SystemFileName; } }
        public int KioskModeEnabled { get { return _KioskModeEnabled; } }
        public System.String SystemStatus { get { return _SystemStatus; } }
        public System.String SysErrorString { get { return _SysErrorString; } }
        public int SysErrorNumber { get { return _SysErrorNumber; } }
        public System.String SerialNum { get { return _SerialNum; } }
        public System.String DateManf { get { return _DateManf; } }
        public System.String SystemDesc { get { return _SystemDesc; } }
        public int SystemDrives { get { return _SystemDrives; } }
        public int GoodDiscsLaunch { get { return _GoodDiscsLaunch; } }
        public int GoodDiscsLife { get { return _GoodDiscsLife; } }
        public int BadDiscsLife { get { return _BadDiscsLife; } }
        public int DiscsInLeftBin { get { return _DiscsInLeftBin; } }
        public int DiscsInRightBin { get { return _DiscsInRightBin; } }
        
        private string _SystemFileName; 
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

        static ILog Logger = LogManager.GetLogger(typeof(PrimeraRobotStatus));

        /// <summary>
        /// Passes true so that InitializeFile reads the backup copy made by
        /// CreateAndConvertBackupFile; thisSystemFileName is opened separately for kiosk mode.
        /// </summary>
        public PrimeraRobotStatus(string thisIndex, string thisID, string thisFilename, string thisSystemFileName)
            :base(thisIndex, thisID, thisFilename, true)
        {

            DriveList = new List<PrimeraDriveStatus>();
            ActiveJobList = new List<PrimeraSDK3JobStatus>();
            CompletedJobList = new List<PrimeraSDK3JobStatus>();
            CartridgeList = new List<PrimeraCartridgeStatus>();
            _SystemFileName = thisSystemFileName;
            _SystemFile = new IniFile(thisSystemFileName);
        }

        /// <summary>
        /// Rebuilds DriveList from the status file and requires at least one drive.
        /// </summary>
        private void RefreshDrives()
        {
            int theDriveNo;
            PrimeraDriveStatus drive;

            /*
             * Must lock the collection when working with it so it is not changed
             * by another thread while we are using it.
             */

            lock (DriveList)
            {
                DriveList.Clear();

                // Tries DriveState0, DriveState1 and so on in the System section until one is
                // missing, which the "nil" default reveals. With DriveState0 and DriveState1
                // present but no DriveState2 there are two drives. A gap ends the scan, so a
                // DriveState2 after a missing DriveState1 is never seen.
                for (theDriveNo = 0;
                    (string)StatusFile.GetEntryValueWithDefault("System", "DriveState" + theDriveNo.ToString(), "nil") != "nil";
                    theDriveNo += 1)
                {
                    drive = new PrimeraDriveStatus("Drive" + Convert.ToString(theDriveNo), "", this.StatusFilename);
                    drive.InitializeFile();
                    drive.Refresh();
                    DriveList.Add(drive);
                }

            }

            // Checked after the lock is released; finding no drive ends the refresh with an
            // exception and leaves DriveList empty.
            if (DriveList.Count == 0)
            {
                throw new Exception("There was no drive found in Primera status file. Cannot continue.");
            }
        }

        /// <summary>
        /// Same scan as RefreshDrives over CartridgeType&lt;n&gt; keys, but an empty cartridge list
        /// is accepted without an exception.
        /// </summary>
        private void RefreshCartridges()
        {
            int theCartridgeNo;
            PrimeraCartridgeStatus cartridge;

            /*
             * Must lock the collection when working with it so it is not changed
             * by another thread while we are using it.
             */

            lock (CartridgeList)
            {
                CartridgeList.Clear();

                for (theCartridgeNo = 0;
                    (string)StatusFile.GetEntryValueWithDefault("System", "CartridgeType" + theCartridgeNo.ToString(), "nil") != "nil";
                    theCartridgeNo += 1)
                {
                    cartridge = new PrimeraCartridgeStatus("Cartridge" + Convert.ToString(theCartridgeNo), "Cartridge" + Convert.ToString(theCartridgeNo), this.StatusFilename);
                    cartridge.InitializeFile();
                    cartridge.Refresh();
                    CartridgeList.Add(cartridge);
                }

            }
        }

        /// <summary>
        /// Lists the entry names of the Joblist section and, for each one, reads its value and
        /// builds, loads and refreshes a job status from the name and value; an empty section
        /// leaves the list empty.
        /// </summary>
        private void RefreshActiveJobs()
        {
            string[] theActiveJobSection;
            string theActiveJobValue;
            PrimeraSDK3JobStatus theActiveJob;

            /*
             * Lock the collection when working with it. The foreach loop 
             * MUST FINISH before the lock   on the Joblist  is freed.
             */

            lock (ActiveJobList)
            {
                ActiveJobList.Clear();
                theActiveJobSection = StatusFile.GetEntryNames("Joblist");

                foreach (var JobName in theActiveJobSection)
                {


                    theActiveJobValue = (string)StatusFile.GetEntryValue("JobList", JobName);
                    theActiveJob = new PrimeraSDK3JobStatus(JobName, theActiveJobValue, this.StatusFilename);
                    theActiveJob.InitializeFile();
                    theActiveJob.Refresh();
                    ActiveJobList.Add(theActiveJob);

                }

            }
        }

        /// <summary>
        /// Rebuilds CompletedJobList under its own lock with the same per-entry steps as
        /// RefreshActiveJobs, reading the CompletedJobs section.
        /// </summary>
        private void RefreshCompletedJobs()
        {
            string[] theCompletedJobSection;
            string theCompletedJobValue;
            PrimeraSDK3JobStatus theCompletedJob;

            /*
             *  Lock the collection when
             *  working with it. The foreach loop 
             *  MUST FINISH before the lock   on the Joblist  is freed.
             */

            lock (CompletedJobList)
            {
                CompletedJobList.Clear();
                theCompletedJobSection = StatusFile.GetEntryNames("CompletedJobs");

                foreach (var JobName in theCompletedJobSection)
                {

                    theCompletedJobValue = (string)StatusFile.GetEntryValue("CompletedJobs", JobName);
                    theCompletedJob = new PrimeraSDK3JobStatus(JobName, theCompletedJobValue, this.StatusFilename);
                    theCompletedJob.InitializeFile();
                    theCompletedJob.Refresh();
                    CompletedJobList.Add(theCompletedJob);

                }

            }
        }

        /// <summary>
        /// Jobs and scalar values update first, so if RefreshDrives throws for lack of drives those
        /// values are already current, while the cartridges are not refreshed.
        /// </summary>
        public void RefreshAll()
        {
            Refresh();
            RefreshDrives();
            RefreshCartridges();
        }

        /// <summary>
        /// Reads through StatusFile as InitializeFile last set it; PrimeraSystemStatus.Refresh
        /// calls InitializeFile just before this.
        /// </summary>
        public void Refresh()
        {
            RefreshActiveJobs();
            RefreshCompletedJobs();
            // KioskModeEnabled comes from the system file, in the section named by this robot's
            // ID. A missing key yields the default "-2", and text that is not a number, such as
            // "yes", also ends as -2 because TryParse fails.
            if(!int.TryParse((string)_SystemFile.GetEntryValueWithDefault(ID, "KioskModeEnabled", "-2"), out _KioskModeEnabled))
            {
                _KioskModeEnabled = -2;
            }
            // A missing string value stays as the text "-2", which GetActualSystemStatus in
            // PrimeraSystemStatus treats as not OK.
            _SystemStatus = (string)StatusFile.GetEntryValueWithDefault("System", "SystemStatus", "-2");
            _SysErrorString = (string)StatusFile.GetEntryValueWithDefault("System", "SysErrorString", "-2");
            if (!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "SysErrorNumber", "-2"), out _SysErrorNumber))
            {
                _SysErrorNumber = -2;
            }
            
            _SerialNum = (string)StatusFile.GetEntryValueWithDefault("System", "SerialNum", "-2");
            _DateManf = (string)StatusFile.GetEntryValueWithDefault("System", "DateManf", "-2");
            _SystemDesc = (string)StatusFile.GetEntryValueWithDefault("System", "SystemDesc", "-2");
            if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "SystemDrives", "-2"), out _SystemDrives))
            {
                _SystemDrives = -2;
            }
            if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "GoodDiscsLaunch", "-2"), out _GoodDiscsLaunch))
            {
                _GoodDiscsLaunch = -2;
            }
            if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "GoodDiscsLife", "-2"), out _GoodDiscsLife))
            {
                _GoodDiscsLife = -2;
            }
            if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "BadDiscsLife", "-2"), out _BadDiscsLife))
            {
                _BadDiscsLife = -2;
            }
            if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "DiscsInLeftBin", "-2"), out _DiscsInLeftBin))
            {
                _DiscsInLeftBin = -2;
            }
            if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "DiscsInRightBin", "-2"), out _DiscsInRightBin))
            {
                _DiscsInRightBin = -2;
            }
            
        }

        /// <summary>
        /// With a backup requested, the status file is first copied by CreateAndConvertBackupFile
        /// and StatusFile opens the copy; otherwise StatusFile opens the live file directly.
        /// </summary>
        public override void InitializeFile()
        {
            if (_createsOwnBackupFile)
            {
                SetBackupFilePath();
                CreateAndConvertBackupFile(StatusFilename, StatusBackupFilename);
                StatusFile = new IniFile(_StatusBackupFilename);
            }
            else
            {
                StatusFile = new IniFile(_StatusFilename);
            }
        }

        /// <summary>
        /// Copies six status fields into a new PrimeraJobInfo, so the caller holds a separate
        /// object rather than the list entry.
        /// </summary>
        private PrimeraJobInfo ConvertToGeneralPrimeraStatus(PrimeraSDK3JobStatus thisJobStatus)
        {
            PrimeraJobInfo jobStatus = new PrimeraJobInfo();
            jobStatus.CurrentStatus = thisJobStatus.CurrentStatus;
            jobStatus.LoadDiscState = thisJobStatus.LoadDiscState;
            jobStatus.LoadDiscDrive = thisJobStatus.LoadDiscDrive;
            jobStatus.TimeCompleted = thisJobStatus.TimeCompleted;
            jobStatus.TimeStarted = thisJobStatus.TimeStarted;
            jobStatus.JobState = thisJobStatus.JobState;
            return jobStatus;
        }

        /// <summary>
        /// Searches the active jobs first, then the completed jobs, each under its own lock,
        /// matching ID exactly; returns null when neither list holds the name.
        /// </summary>
        public PrimeraJobInfo GetJobByName(string JobName)
        {
            lock (ActiveJobList)
            {
                foreach (PrimeraSDK3JobStatus Job in ActiveJobList)
                {
                    if (Job.ID == JobName)
                    {
                        return ConvertToGeneralPrimeraStatus(Job);
                    }
                }
            }
            lock (CompletedJobList)
            {
                foreach (PrimeraSDK3JobStatus job in CompletedJobList)
                {
                    if (job.ID == JobName)
                    {
                        return ConvertToGeneralPrimeraStatus(job);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Like GetJobByName but searches only the active list.
        /// </summary>
        public PrimeraJobInfo GetActiveJobByID(string JobID)
        {
            lock (ActiveJobList)
            {
                foreach (PrimeraSDK3JobStatus Job in ActiveJobList)
                {
                    if (Job.ID == JobID)
                    {
                        return ConvertToGeneralPrimeraStatus(Job);
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Like GetJobByName but searches only the completed list.
        /// </summary>
        public PrimeraJobInfo GetCompletedJobByID(string JobID)
        {
            lock (CompletedJobList)
            {
                foreach (PrimeraSDK3JobStatus Job in CompletedJobList)
                {
                    if (Job.ID == JobID)
                    {
                        return ConvertToGeneralPrimeraStatus(Job);
                    }
                }

            }
            return null;
        }
        /// <summary>
        /// Always returns -2 at the robot level; PrimeraSystemStatus reads the SysErrorNumber
        /// property instead.
        /// </summary>
        public int GetActualSystemErrorNumber()
        {
            return -2;
        }
        /// <summary>
        /// Returns the count read at the last Refresh, or -2 when it was missing or not a number.
        /// </summary>
        public int GetDiscsInLeftBin()
        {
            return DiscsInLeftBin;
        }
        public int GetDiscsInRightBin()
        {
            return DiscsInRightBin;
        }

        /// <summary>
        /// Sends the message through the hot folder with this robot's ID as the target; nothing is
        /// read back here.
        /// </summary>
        public void CheckBins(string hotFolderPath)
        {
            PrimeraMessages.CheckBinsMessage(hotFolderPath, ID);
        }
        public void SetKioskMode(string hotFolderPath)
        {
            PrimeraMessages.SetKioskModeMessage(hotFolderPath, ID);
        }

        public void ClearKioskMode(string hotFolderPath)
        {
            PrimeraMessages.ClearKioskModeMessage(hotFolderPath, ID);
        }

    }
}
