/*
 * Tracks a system of one or more disc robots from a single system status file. It discovers each
 * robot's own status file from that file, collects system-wide error and version values, and
 * answers questions across all robots. ConnectToRobots builds the robot list once. Later Refresh
 * calls only re-read each robot's jobs and values, so drives and cartridges stay as they were
 * first read. Job lookups search robots in list order. Bin counts, the robot name and the control
 * commands always use the first robot, and they return -2 or null, or do nothing, when no robot is
 * connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbero.RobotDevice.Primera.SDK3_25;
using System.IO;

namespace Lanbero.RobotDevice.Primera.SDK3_1 {
    public class PrimeraSystemStatus : SDK3_1PrimeraStatusFileObject, IPrimeraStatusFileObject, IPrimeraSystemStatus {
        /// <summary>
        /// Empty until ConnectToRobots succeeds for at least one robot; Refresh treats an empty
        /// list as the signal to connect.
        /// </summary>
        public IList<PrimeraRobotStatus> RobotList;

        //system variables
        private string _SysErrorString;
        /// <summary>
        /// Numeric values use -2 when missing or unparseable, and strings use "-2" when missing, as
        /// in PrimeraRobotStatus.
        /// </summary>
        private int _SysErrorNumber;
        private string _PTBurnSWVer;
        private string _JobProcSWVer;
        private string _PTRobotVer;
        private string _PxsdkSWVer;
        private string _PxengSWVer;
        private string _PxDrvSWVer;
        private string _PxMasSWVer;
        private string _PxWaveSWVer;
        private string _PxHelp20SWVer;
        /// <summary>
        /// ServerTimer is kept as the raw string, unlike ServerTickCount and DriveSpace, which are
        /// parsed to integers.
        /// </summary>
        private string _ServerTimer;
        private int _DriveSpace;
        private int _ServerTickCount;

        public string SysErrorString { get { return _SysErrorString; } }
        public int SysErrorNumber { get { return _SysErrorNumber; } }
        public string PTBurnSWVer { get { return _PTBurnSWVer; } }
        public string JobProcSWVer { get { return _JobProcSWVer; } }
        public string PTRobotVer { get { return _PTRobotVer; } }
        public string PxsdkSWVer { get { return _PxsdkSWVer; } }
        public string PxengSWVer { get { return _PxengSWVer; } }
        public string PxDrvSWVer { get { return _PxDrvSWVer; } }
        public string PxMasSWVer { get { return _PxMasSWVer; } }
        public string PxWaveSWVer { get { return _PxWaveSWVer; } }
        public string PxHelp20SWVer { get { return _PxHelp20SWVer; } }
        public string ServerTimer { get { return _ServerTimer; } }
        public int DriveSpace { get { return _DriveSpace; } }
        public int ServerTickCount { get { return _ServerTickCount; } }

        public PrimeraSystemStatus(String thisIndex, string thisID, string thisFilename)
            : base(thisIndex, thisID, thisFilename, true)
        {
            RobotList = new List<PrimeraRobotStatus>();
        }

        /// <summary>
        /// Opens the StatusFile and initializes all Robot objects, sets internal file statuspointers. Adds a list of connected robots
        /// to the internal list RobotList.
        /// </summary>
        public void ConnectToRobots() {
            string thisRobotID;
            string thisRobotIndex;
            String thisRobotStatusFilename;
            // The trailing backslash lets a robot's relative file name be appended directly. For
            // example, a system file in D:\Status with a robot entry StatusFile=Robot1.txt gives
            // D:\Status\Robot1.txt.
            String statusDirectoryName = Path.GetDirectoryName(StatusFilename) + @"\";

            RobotList.Clear();
            // Robots are found under Robot0, Robot1 and so on until the first missing key, so a
            // gap in the numbering hides every robot after it.
            for (int i = 0; ((string)StatusFile.GetEntryValueWithDefault("RobotList", "Robot" + i.ToString(), "nil") != "nil"); i++) {
                thisRobotIndex = "Robot" + i.ToString();
                // The entry's value is the robot's ID, which also names the section holding that
                // robot's StatusFile entry.
                thisRobotID = (string)StatusFile.GetEntryValue("RobotList", thisRobotIndex);
                thisRobotStatusFilename = statusDirectoryName +
                    (string)StatusFile.GetEntryValue(thisRobotID, "StatusFile");

                // This object's own file is passed as the system file, so each robot reads its
                // KioskModeEnabled from here.
                PrimeraRobotStatus newRobot = new PrimeraRobotStatus(thisRobotIndex, thisRobotID, 
                    thisRobotStatusFilename, StatusFilename);
                newRobot.InitializeFile();
                // RefreshAll throws when a robot has no drives; robots added before that stay in
                // the list, and the failing robot and any after it are not added.
                newRobot.RefreshAll();
                RobotList.Add(newRobot);
            }
        }

        public void Refresh() {
            try {
                // Connection is retried only while the list is empty, so after a partial connect
                // the missing robots are not looked for again.
                if (RobotList.Count == 0) {
                    ConnectToRobots();
                } else {
                    foreach (PrimeraRobotStatus robot in RobotList) {
                        // InitializeFile runs before every robot Refresh, so each refresh reads
                        // through a newly opened status file.
                        robot.InitializeFile();
                        robot.Refresh();
                    }
                }

                //system variables
                _SysErrorString = (string)this.StatusFile.GetEntryValueWithDefault("System", "SysErrorString", "-2");
                // If an exception was thrown earlier in the try block, the system values here keep
                // their previous contents.
                if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "SysErrorNumber", "-2"), out _SysErrorNumber))
                    _SysErrorNumber = -2;
                _PTBurnSWVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "PTBurnSWVer", "-2");
                _JobProcSWVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "JobProcSWVer", "-2");
                _PTRobotVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "PTRobotVer", "-2");
                _PxsdkSWVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "PxsdkSWVer", "-2");
                _PxengSWVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "PxengSWVer", "-2");
                _PxDrvSWVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "PxDrvSWVer", "-2");
                _PxMasSWVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "PxMasSWVer", "-2");
                _PxWaveSWVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "PxWaveSWVer", "-2");
                _PxHelp20SWVer = (string)this.StatusFile.GetEntryValueWithDefault("System", "PxHelp20SWVer", "-2");
                _ServerTimer = (string)this.StatusFile.GetEntryValueWithDefault("System", "ServerTimer", "-2");
                if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "DriveSpace", "-2"), out _DriveSpace))
                    _DriveSpace = -2;
                if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "ServerTickCount", "-2"), out _ServerTickCount))
                    _ServerTickCount = -2;

            } catch {
            }

        }
		
		#region Status Retrieval Methods

        /// <summary>
        /// Retrieve a single job, given the Job identifier.
        /// </summary>
        /// <param name="JobName">Identifier for the Job. String is in the form of "JOB#" where # is the unqiue identifier. 
        /// This is used as the IniFile key for the job and given to the application when it creates the JOB</param>
        /// <returns>PrimeraJobInfo object containing detailed job data</returns>
        public PrimeraJobInfo GetJobByName(string JobName)
        {
                // The matching robot's lookup runs a second time to produce the returned object;
                // robots are searched in RobotList order.
                foreach (PrimeraRobotStatus robot in RobotList) {
                    if (robot.GetJobByName(JobName) != null)
                        return robot.GetJobByName(JobName);
                }
                return null;
        }

        /// <summary>
        /// Retrieve a specific job from the active job list, given the JobID
        /// </summary>
        /// <param name="JobID">Identifier for the Job. String is in the form of "JOB#" where # is the unqiue identifier. 
        /// This is used as the IniFile key for the job and given to the application when it creates the JOB</param>
        /// <returns>PrimeraJobInfo object containing detailed job data</returns>
        public PrimeraJobInfo GetActiveJobByID(string JobID)
        {
                foreach (PrimeraRobotStatus robot in RobotList) {
                    if (robot.GetActiveJobByID(JobID) != null)
                        return robot.GetActiveJobByID(JobID);
                }
                return null;
        }

        /// <summary>
        /// Retrieve a specific job from the completed job list, given the JobID
        /// </summary>
        /// <param name="JobID">Identifier for the Job. String is in the form of "JOB#" where # is the unqiue identifier. 
        /// This is used as the IniFile key for the job and given to the application when it creates the JOB</param>
        /// <returns>PrimeraJobInfo object containing detailed job data</returns>
        public PrimeraJobInfo GetCompletedJobByID(string JobID)
        {
            foreach (PrimeraRobotStatus robot in RobotList) {
                if (robot.GetCompletedJobByID(JobID) != null)
                    return robot.GetCompletedJobByID(JobID);
            }
            return null;
        }

        /// <summary>
        /// Gets the first available, non-zero error number for all robots. Returns -2 if no errors found
        /// </summary>
        /// <returns></returns>
		public int GetActualSystemErrorNumber() {
            // Both 0 and -2 mean no error. For example, with a system value of 0, Robot0 at -2 and
            // Robot1 at 5, the result is 5.
            if (this.SysErrorNumber != -2 && this.SysErrorNumber != 0)
                return this.SysErrorNumber;

            foreach (PrimeraRobotStatus robot in RobotList) {
                if (robot.SysErrorNumber != -2 && robot.SysErrorNumber != 0)
                    return robot.SysErrorNumber;
            }

            return -2;

		}

        /// <summary>
        /// Gets the first available, non-"OK" system status string from the robots. Returns null if 
        /// all robots have OK status.
        /// </summary>
        /// <returns></returns>
        public String GetActualSystemStatus()
        {

            foreach (PrimeraRobotStatus robot in RobotList)
            {
                // The comparison ignores case. A robot whose status key was missing holds "-2",
                // which is not "SYSTEM OK", so that string is returned.
                if (robot.SystemStatus.ToUpper() != "SYSTEM OK")
                    return robot.SystemStatus;
            }

            return null;
        }
        
        /// <summary>
        /// Check if new jobs can be added to the robots
        /// </summary>
        /// <returns></returns>
        public bool CanGetNewJob()
        {
            int openDriveCount = 0;
            

            foreach (PrimeraRobotStatus robot in RobotList)
            {
                // Only positive differences are added, so a robot with more jobs than drives
                // cannot cancel out another robot's free drive. For example, 2 drives with 3 jobs
                // adds 0 and 2 drives with 1 job adds 1, so the result is true.
                if (robot.DriveList.Count - robot.ActiveJobList.Count > 0) { 
                    openDriveCount += robot.DriveList.Count - robot.ActiveJobList.Count; 
                }
            }

            if (openDriveCount > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This returns the "best" name to refer to when calling control methods. Generally, it will return the
        /// first robot in the list of robots as discovered in the RobotStatus file.
        /// </summary>
        /// <returns>Robot name, Null if no robots in RobotList</returns>
        public string ResolvePrimeraRobotName()
        {
            // The first robot is the one found under Robot0, or the lowest index that connected.
            if (RobotList.Count > 0)
            {
                return RobotList[0].ID;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the number of discs in the "left bin" of the first active robot in the RobotList. 
        /// </summary>
        /// <returns></returns>
        public int GetDiscsInLeftBin()
        {
            // Only the first robot's bin count is reported, even when several robots are
            // connected.
            if (RobotList.Count > 0) {
                return RobotList[0].GetDiscsInLeftBin();
            }
            else {
                return -2;
            }
        }

        /// <summary>
        /// Returns the number of discs in the "right bin" of the first active robot in the RobotList.
        /// </summary>
        /// <returns></returns>
		public int GetDiscsInRightBin() {
            if (RobotList.Count > 0) {
                return RobotList[0].GetDiscsInRightBin();
            }
            else {
                return -2;
            }
		}
		#endregion

		#region Control Methods
        public void CheckBins(String hotFolderPath)
        {
            // With no connected robots, the control methods write nothing and report nothing.
            if (RobotList.Count > 0)
            {
                PrimeraMessages.CheckBinsMessage(hotFolderPath, this.RobotList[0].ID);
            }
        }

        public void SetKioskMode(String hotFolderPath)
        {
            if (RobotList.Count > 0)
            {
                PrimeraMessages.SetKioskModeMessage(hotFolderPath, this.RobotList[0].ID);
            }
        }

        public void ClearKioskMode(String hotFolderPath)
        {
            if (RobotList.Count > 0)
            {
                PrimeraMessages.ClearKioskModeMessage(hotFolderPath, this.RobotList[0].ID);
            }
        }
        #endregion
    }
}
