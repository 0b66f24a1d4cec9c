/*
 * Reads a system status file, builds one robot status object for each entry in its RobotList
 * section, and answers system-wide questions by checking those robots in list order.
 * ConnectToRobots must run first to fill RobotList, because every query below works only on that
 * list. Refresh then rereads each robot and the system's own error and version values. Job
 * lookups, error lookups and free-drive checks search all robots, while bin counts and hot-folder
 * messages use only the first robot.
 */
using System;
using System.IO;
using System.Collections.Generic;
using log4net;

namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public class PrimeraSystemStatus : SDK3_26PrimeraStatusFileObject, IPrimeraStatusFileObject, IPrimeraSystemStatus
    {
        /// <summary>
        /// Filled only by ConnectToRobots, in Robot0, Robot1 order; until then it is empty and
        /// every query returns its not-found value.
        /// </summary>
        public IList<PrimeraRobotStatus> RobotList;

        private string _SysErrorString;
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
        private string _ServerTimer;
        private int _DriveSpace;
        private int _ServerTickCount;

        public PrimeraSystemStatus(string thisIndex, string thisID, string thisFilename) : base (thisIndex, thisID, thisFilename, true)
        {
            // Starts with an empty robot list; no status values are read here.
            RobotList = new List<PrimeraRobotStatus>();
        }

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





        public void ConnectToRobots()
        {
            string robotName;
            string currentRobotIndex;
            string robotStatusFilename;

            // Robot status files are expected in the same folder as the system status file, so
            // each robot's StatusFile entry is joined to this folder path.
            var primeraFolderPath = Path.GetDirectoryName(this.StatusFilename) + @"\";

            // Cleared first so that connecting again rebuilds the list instead of adding duplicate
            // robots.
            RobotList.Clear();

            // Walks Robot0, Robot1 and so on, stopping at the first key read as "nil"; if Robot1
            // is missing, Robot2 and later entries are never read.
            for (var i = 0; (string)StatusFile.GetEntryValueWithDefault("RobotList", "Robot" + i, "nil") != "nil"; i++)
            {
                currentRobotIndex = "Robot" + i;
                // The entry's value is the robot name, which is also the section that holds that
                // robot's StatusFile entry.
                robotName = (string)this.StatusFile.GetEntryValue("RobotList", currentRobotIndex);

                robotStatusFilename = primeraFolderPath + (string)this.StatusFile.GetEntryValue(robotName, "StatusFile");

                PrimeraRobotStatus thisPrimeraRobotStatus = new PrimeraRobotStatus(currentRobotIndex, robotName, robotStatusFilename, this.StatusFilename);

                // Each robot is initialized and fully read before it is added, so the list only
                // holds robots that have already been loaded once.
                thisPrimeraRobotStatus.InitializeFile();
                thisPrimeraRobotStatus.RefreshAll();

                RobotList.Add(thisPrimeraRobotStatus);
            }
        }

        /// <summary>
        /// Rereads every robot before the system values; any exception ends the refresh silently,
        /// and fields not yet reached keep their previous values.
        /// </summary>
        public void Refresh()
        {
            try
            {
                foreach (PrimeraRobotStatus thisRobot in RobotList)
                {
                    thisRobot.InitializeFile();
                    thisRobot.Refresh();
                }

                // A missing entry reads as "-2", and a number that fails to parse becomes -2, so
                // -2 means unknown throughout this class; for example, DriveSpace "abc" gives -2.
                _SysErrorString = (string)this.StatusFile.GetEntryValueWithDefault("System", "SysErrorString", "-2");
                if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "SysErrorNumber", "-2"), out _SysErrorNumber)) _SysErrorNumber = -2;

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
                if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "DriveSpace", "-2"), out _DriveSpace)) _DriveSpace = -2;
                if (!int.TryParse((string)this.StatusFile.GetEntryValueWithDefault("System", "ServerTickCount", "-2"), out _ServerTickCount)) _ServerTickCount = -2;
            }
            catch
            {

            }

        }

        public PrimeraJobInfo GetJobByName(string JobName)
        {
            // The first robot in list order that has a match supplies the result; null means no
            // robot has it.
            foreach (var thisRobot in RobotList)
            {
                if (thisRobot.GetJobByName(JobName) != null) return thisRobot.GetJobByName(JobName);
            }
            return null;
        }
        public PrimeraJobInfo GetActiveJobByID(string JobID)
        {
            foreach (var thisRobot in RobotList)
            {
                if (thisRobot.GetActiveJobByID(JobID) != null) return thisRobot.GetActiveJobByID(JobID);
            }
            return null;
        }
        public PrimeraJobInfo GetCompletedJobByID(string JobID)
        {
            foreach (var thisRobot in RobotList)
            {
                if (thisRobot.GetCompletedJobByID(JobID) != null) return thisRobot.GetCompletedJobByID(JobID);
            }
            return null;
        }

        /// <summary>
        /// The system's own error number wins if it is known and nonzero; otherwise the first robot
        /// with a known nonzero number is used. For example, system 0 and robots -2 and 5 give 5,
        /// while all zeros give -2.
        /// </summary>
        public int GetActualSystemErrorNumber()
        {
            if (this.SysErrorNumber != -2 && this.SysErrorNumber != 0) return this.SysErrorNumber;
            foreach (var thisRobot in RobotList)
            {
                if (thisRobot.SysErrorNumber != -2 && thisRobot.SysErrorNumber != 0) return thisRobot.SysErrorNumber;
            }
            return -2;
        }
        /// <summary>
        /// Case is ignored when comparing to "SYSTEM OK"; null means every robot reports OK or
        /// there are no robots.
        /// </summary>
        public string GetActualSystemStatus()
        {
            foreach (var thisRobot in RobotList)
            {
                if (thisRobot.SystemStatus.ToUpper() != "SYSTEM OK") return thisRobot.SystemStatus;
            }
            return null;
        }

        /// <summary>
        /// Only a positive drives-minus-active-jobs count is added, so an overbooked robot can't
        /// cancel free drives on another. For example, 2 drives with 3 jobs plus 2 drives with 1
        /// job gives 1, so the result is true.
        /// </summary>
        public bool CanGetNewJob()
        {
            var availableDrives = 0;
            foreach (var robot in RobotList)
            {
                if (robot.DriveList.Count - robot.ActiveJobList.Count > 0) availableDrives += robot.DriveList.Count - robot.ActiveJobList.Count;
            }
            if (availableDrives > 0) return true;
            return false;
        }
        public string ResolvePrimeraRobotName()
        {
            // The ID is the robot name read in ConnectToRobots.
            if (RobotList.Count > 0)
                return RobotList[0].ID;
            return null;
        }
        public int GetDiscsInLeftBin()
        {
            // Only the first robot's bin is read; with no robots the result is -2, the same
            // unknown value used in Refresh.
            if (RobotList.Count > 0)
            {
                return RobotList[0].GetDiscsInLeftBin();
            }
            return -2;
        }
        public int GetDiscsInRightBin()
        {
            if (RobotList.Count > 0)
            {
                return RobotList[0].GetDiscsInRightBin();
            }
            return -2;
        }
    	public void CheckBins(string hotFolderPath)
    	{
    	    // Hot-folder messages name only the first robot; with no robots nothing is sent.
    	    if (RobotList.Count > 0)
    	    {
    		PrimeraMessages.CheckBinsMessage(hotFolderPath, RobotList[0].ID);
    	    }
    	}
    	public void SetKioskMode(string hotFolderPath)
    	{
    	    if (RobotList.Count > 0)
    	    {
    		PrimeraMessages.SetKioskModeMessage(hotFolderPath, RobotList[0].ID);
    	    }
    	}
    	public void ClearKioskMode(string hotFolderPath)
    	{
    	    if (RobotList.Count > 0)
    	    {
    		PrimeraMessages.ClearKioskModeMessage(hotFolderPath, RobotList[0].ID);
    	    }
    	}
    }
}
