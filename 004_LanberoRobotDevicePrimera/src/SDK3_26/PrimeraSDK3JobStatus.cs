/*
 * Takes a snapshot of one job's progress and outcome from the job's own section of the status
 * file, named by ID. Refresh overwrites every field, and the getters return only what the last
 * call stored, so callers must call Refresh before reading. Numeric entries are parsed to int,
 * with -2 for missing or unparsable text. Error text, status and times are kept as raw strings.
 */
using System;
using log4net;

namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public class PrimeraSDK3JobStatus : SDK3_26PrimeraStatusFileObject
    {

        private string _JobErrorString;
        private int _JobErrorNumber;
        private int _JobsAhead;
        private int _DiscsAhead;
        private string _CurrentStatus;
        private int _GoodDiscs;
        private int _BadDiscs;
        private int _DiscsRemaining;
        private int _JobState;
        private int _LoadDiscState;
        private int _LoadDiscDrive;
        private string _TimeCompleted;
        private string _TimeStarted;

        public PrimeraSDK3JobStatus(string thisIndex,
                                        string thisID,
                                        string thisFilename)
            : base(thisIndex, thisID, thisFilename, false)
        {
            
        }

        /// <summary>
        /// Unlike the drive and cartridge readers, every entry here, text included, comes from the
        /// section named by ID, and no System keys are read.
        /// </summary>
        public void Refresh()
        {
            // The error text is stored unparsed, so a job with no error entry gives the string
            // "-2" here while JobErrorNumber gives the int -2.
            _JobErrorString = StatusFile.GetEntryValueWithDefault(ID, "JobErrorString", "-2");
            // A failed TryParse leaves 0 in the field, which would look like a real value, so the
            // field is reset to -2. For example, "" or "5x" become -2, while the "-2" returned for
            // a missing key parses directly.
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "JobErrorNumber", "-2"), out _JobErrorNumber))
                _JobErrorNumber = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "JobsAhead", "-2"), out _JobsAhead))
                _JobsAhead = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "DiscsAhead", "-2"), out _DiscsAhead))
                _DiscsAhead = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "GoodDiscs", "-2"), out  _GoodDiscs))
                _GoodDiscs = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "BadDiscs", "-2"), out _BadDiscs))
                _BadDiscs = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "DiscsRemaining", "-2"), out _DiscsRemaining))
                 _DiscsRemaining = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "JobState", "-2"), out _JobState))
                _JobState = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "LoadDiscState", "-2"), out _LoadDiscState))
                _LoadDiscState = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "LoadDiscDrive", "-2"), out _LoadDiscDrive))
                _LoadDiscDrive = -2;
            // TimeCompleted and TimeStarted are not parsed as dates, so they keep whatever format
            // the status file holds, or "-2" when absent.
            _CurrentStatus = StatusFile.GetEntryValueWithDefault(ID, "CurrentStatus", "-2");
            _TimeCompleted = StatusFile.GetEntryValueWithDefault(ID, "TimeCompleted", "-2");
            _TimeStarted = StatusFile.GetEntryValueWithDefault(ID, "TimeStarted", "-2");
        }

        /// <summary>
        /// Before the first Refresh the string getters return null and the int getters return 0,
        /// not -2.
        /// </summary>
        public string JobErrorString
        {
            get
            {
                return _JobErrorString;
            }
        }

        public int JobErrorNumber
        {
            get
            {
                return _JobErrorNumber;
            }
        }

        public int JobsAhead
        {
            get
            {
                return _JobsAhead;
            }
        }

        public int DiscsAhead
        {
            get
            {
                return _DiscsAhead;
            }
        }

        public string CurrentStatus
        {
            get
            {
                return _CurrentStatus;
            }
        }

        public int GoodDiscs
        {
            get
            {
                return _GoodDiscs;
            }
        }

        public int BadDiscs
        {
            get
            {
                return _BadDiscs;
            }
        }

        public int DiscsRemaining
        {
            get
            {
                return _DiscsRemaining;
            }
        }

        public int JobState
        {
            get
            {
                return _JobState;
            }
        }

        public int LoadDiscState
        {
            get
            {
                return _LoadDiscState;
            }
        }

        public int LoadDiscDrive
        {
            get
            {
                return _LoadDiscDrive;
            }
        }

        public string TimeCompleted
        {
            get
            {
                return _TimeCompleted;
            }
        }

        public string TimeStarted
        {
            get
            {
                return _TimeStarted;
            }
        }

    }

}
