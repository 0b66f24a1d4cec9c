/*
 * Reads the system-wide status file and, through ConnectToRobots, builds one PrimeraRobotStatus
 * for each robot the file lists. It then answers questions across all robots: job lookups, error
 * number, status text, free drives and bin counts. Until ConnectToRobots runs, RobotList is empty
 * and the robot-based answers are null, -2 or false. Refresh reloads each robot's file and values
 * but not its drives or cartridges, then reads the system values, and it swallows any exception.
 * Robot name, bin and kiosk calls use only the first robot.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class PrimeraSystemStatus : SDK3_25PrimeraStatusFileObject,
                                       IPrimeraStatusFileObject,
                                       IPrimeraSystemStatus
    {
        /// <summary>
        /// Filled by ConnectToRobots in the order of the Robot0, Robot1, ... keys; index 0 is the
        /// robot used for the name, bins and kiosk mode.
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

        public PrimeraSystemStatus(string thisIndex, string thisID, string thisFilename)
            :base(thisIndex, thisID, thisFilename, true)
        {
            RobotList = new List<PrimeraRobotStatus>();

        }

        /// <summary>
        /// These return the values from the last Refresh that got past every robot; missing numbers
        /// read as -2 and missing strings as "-2".
        /// </summary>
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

        /* Connect to all Robots found in the System file and
         * construct a PrimeraRobotStatus object for each one of them.
         * This method also initializes the files and reads the status
         * files of each Robot and the System.
         */

        public void ConnectToRobots()
        {
            string thisRobotName;
            string theRobotStatusFileName;
            string theRobotFileTag;
            // Robot status file names in the system file are taken as relative to the system
            // file's own folder.
            string theStatusFilesDir = Path.GetDirectoryName(this.StatusFilename) + "\\";            
            
            RobotList.Clear();

            // Stops at the first RobotN key missing from RobotList, which the "nil" default
            // reveals, so robots listed after a gap in the numbering are not found.
            for (var RobotNumber = 0; 
                (String)StatusFile.GetEntryValueWithDefault("RobotList", "Robot" + RobotNumber.ToString(), "nil") != "nil";
                RobotNumber++)
            {
                theRobotFileTag = "Robot" + RobotNumber.ToString(); //Robot0, Robot1, Robot2 etc.
                thisRobotName = (string)StatusFile.GetEntryValue("RobotList", theRobotFileTag);
                // Example: with the system file at C:\Status\System.ini, Robot0=RobotA, and
                // StatusFile=RobotA.ini under [RobotA], the path is C:\Status\RobotA.ini.
                theRobotStatusFileName = theStatusFilesDir + (string)StatusFile.GetEntryValue(thisRobotName, "StatusFile");

                // Passes the robot's key as its index, its name as ID, and the system file so the
                // robot can read its KioskModeEnabled there.
                PrimeraRobotStatus rob = new PrimeraRobotStatus(theRobotFileTag, thisRobotName, theRobotStatusFileName, StatusFilename);
                // The robot is added before it is read, so if RefreshAll throws because no drive
                // was found, it stays in the list, the exception leaves this method and later
                // robots are not connected.
                RobotList.Add(rob);
                rob.InitializeFile();
                rob.RefreshAll();
            }
        }

        /// <summary>
        /// Each robot gets InitializeFile and then Refresh, so its job lists and values come from a
        /// new load; its drive and cartridge lists keep what ConnectToRobots read.
        /// </summary>
        public void Refresh()
        {

            try
            {
                foreach (PrimeraRobotStatus robot in RobotList)
                {
                    robot.InitializeFile();
                    robot.Refresh();
                }

                // System values are read only after every robot succeeded; an exception from any
                // robot skips them and the robots after it.
                _SysErrorString = (string)StatusFile.GetEntryValueWithDefault("System", "SysErrorString", "-2");
                if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "SysErrorNumber", "-2"), out _SysErrorNumber))
                {
                    _SysErrorNumber = -2;
                }
                _PTBurnSWVer = (string)StatusFile.GetEntryValueWithDefault("System", "PTBurnSWVer", "-2");
                _JobProcSWVer = (string)StatusFile.GetEntryValueWithDefault("System", "JobProcSWVer", "-2");
                _PTRobotVer = (string)StatusFile.GetEntryValueWithDefault("System", "PTRobotVer", "-2");
                _PxsdkSWVer = (string)StatusFile.GetEntryValueWithDefault("System", "PxsdkSWVer", "-2");
                _PxengSWVer = (string)StatusFile.GetEntryValueWithDefault("System", "PxengSWVer", "-2");
                _PxDrvSWVer = (string)StatusFile.GetEntryValueWithDefault("System", "PxDrvSWVer", "-2");
                _PxMasSWVer = (string)StatusFile.GetEntryValueWithDefault("System", "PxMasSWVer", "-2");
                _PxWaveSWVer = (string)StatusFile.GetEntryValueWithDefault("System", "PxWaveSWVer", "-2");
                _PxHelp20SWVer = (string)StatusFile.GetEntryValueWithDefault("System", "PxHelp20SWVer", "-2");
                _ServerTimer = (string)StatusFile.GetEntryValueWithDefault("System", "ServerTimer", "-2");
                if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "DriveSpace", "-2"), out _DriveSpace))
                {
                    _DriveSpace = -2;
                }
                if(!int.TryParse((string)StatusFile.GetEntryValueWithDefault("System", "ServerTickCount", "-2"), out _ServerTickCount))
                {
                    _ServerTickCount = -2;
                }
            }
            catch 
            {
                // The Primera status file may not be there; the status stays as it was.
            }
        }

        /* Go through the connected Robots and find the the job name in 
         * each Robot's job list. When it is found, return the status
         * object.
         */

        public PrimeraJobInfo GetJobByName(string JobName)
        {
            // The first match in RobotList order wins; returns null when no robot has the job.
            foreach (PrimeraRobotStatus Robot in RobotList)
            {
                if (Robot.GetJobByName(JobName) != null)
                {
                    return Robot.GetJobByName(JobName);
                }
            }
            return null;
        }

        public PrimeraJobInfo GetActiveJobByID(string JobID)
        {
            foreach (PrimeraRobotStatus Robot in RobotList)
            {
                if (Robot.GetActiveJobByID(JobID) != null)
                {
                    return Robot.GetActiveJobByID(JobID);
                }
            }
            return null;
        }

        public PrimeraJobInfo GetCompletedJobByID(string JobID)
        {
            foreach (PrimeraRobotStatus Robot in RobotList)
            {
                if (Robot.GetCompletedJobByID(JobID) != null)
                {
                    return Robot.GetCompletedJobByID(JobID);
                }
            }
            return null;
        }

        /* 
         * Reads the system's SysErrorNumber, then goes through each Robot
         * and reads its SysErrorNumber.
         * returns the first non-zero, non -2 error number found 
         * returns -2 if no real error number is found
         */
        public int GetActualSystemErrorNumber()
        {
            if (SysErrorNumber != -2 && SysErrorNumber != 0)
            {
                return SysErrorNumber;
            }

            foreach (PrimeraRobotStatus Robot in RobotList)
            {
                // Uses each robot's SysErrorNumber property, because a robot's own
                // GetActualSystemErrorNumber always yields -2. Example: system 0, Robot0 -2 and
                // Robot1 31 give 31.
                if (Robot.SysErrorNumber != -2 && Robot.SysErrorNumber != 0)
                {
                    return Robot.SysErrorNumber;
                }
            }
            return -2;
        }

        /* 
         * Goes through each Robot and reads the
         * SystemStatus field.
         * returns the first status that isn't "system ok"
         */
        public string GetActualSystemStatus()
        {
            foreach (PrimeraRobotStatus Robot in RobotList)
            {
                // ToUpper makes the comparison ignore case; a robot whose SystemStatus key was
                // missing holds "-2" and is returned as not OK.
                if (Robot.SystemStatus.ToUpper() != "SYSTEM OK")
                {
                    return Robot.SystemStatus;
                }
            }
            // Null means every robot reported system OK, or there are no robots.
            return null;
        }
        /// <summary>
        /// Adds up drives minus active jobs for each robot, skipping robots with more jobs than
        /// drives. Example: RobotA with 2 drives and 3 jobs adds nothing rather than -1, and RobotB
        /// with 2 drives and 1 job adds 1, so the result is true.
        /// </summary>
        public bool CanGetNewJob()
        {
            int freeDrives = 0;

            foreach (var Robot in RobotList)
            {
                if (Robot.DriveList.Count - Robot.ActiveJobList.Count > 0)
                {
                    freeDrives += Robot.DriveList.Count - Robot.ActiveJobList.Count;
                }
            }
            if (freeDrives > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // The worker app requests the robot name, which should be via the .INI
        // file, but is not available.  We have access to the Primera name, so send what we have...
        public string ResolvePrimeraRobotName()
        {
            if (RobotList.Count > 0)
            {
                return RobotList[0].ID;
            }
            else
            {
                return null;
            }
        }

        /* Some devices can provide information about the number of blank
         * volumes in each of their bins. The Primera System Status does not,
         * but each of the Robots can.  If there is more than one Robot
         * connected to the system, hopefully they both have information
         * about their respective bins. For now we just send back info
         * from the first robot.  
         */
        public int GetDiscsInLeftBin()
        {
            if (RobotList.Count > 0)
            {
                return RobotList[0].GetDiscsInLeftBin();
            }
            else
            {
                return -2; // -1 is a good value, but -2 is what this call means
            }
        }

        public int GetDiscsInRightBin()
        {
            if (RobotList.Count > 0)
            {
                return RobotList[0].GetDiscsInRightBin();
            }
            else
            {
                return -2; // -1 is a good value, but -2 is what this call means
            }
        }

        /// <summary>
        /// Sends the message only for the first robot and does nothing when no robot is connected.
        /// </summary>
        public void CheckBins(string hotFolderPath)
        {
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
