/*
 * Reads one burner drive's disc counts, error counts and current activity from a status file and
 * caches them in fields that the read-only properties expose. The counters come from the section
 * named by ID. The description, letter, location, state, percent, job and disc come from the
 * shared "System" section under keys suffixed with IDNumber. Nothing is read at construction, so
 * callers must call Refresh before the properties hold file values, and again whenever the file
 * changes.
 */
using log4net;

namespace Lanbero.RobotDevice.Primera.SDK3_1
{
    public class PrimeraDriveStatus : SDK3_1PrimeraStatusFileObject
    {
        #region Local Declarations
        
        /// <summary>
        /// Numeric fields hold -2 after Refresh when the entry is not an integer, and 0 before the
        /// first Refresh.
        /// </summary>
        int _BadDiscs;
        int _GoodDiscs;
        int _ReadingErrors;
        int _ReadingErrorsMedia;
        int _RecordingErrors; 
        int _VerifyingErrors;
        int _VerifyingErrorsMedia;
        int _DriveNotReady;
        /// <summary>
        /// Text fields keep the raw entry text, so after Refresh they hold the "-2" fallback rather
        /// than null when the lookup falls back.
        /// </summary>
        string _DriveDesc;
        string _DriveLetter;
        string _DriveLocation;
        int _DriveState;
        int _DrivePercent;
        string _DriveJob;
        string _DriveDisc;
        
        #endregion

        #region Constructor and Refresh
        public PrimeraDriveStatus(string thisIndex, string thisID, string thisFilename)
            : base(thisIndex, thisID, thisFilename, false)
        {
        }

        /// <summary>
        /// Every field is overwritten on each call, so no value from an earlier Refresh survives
        /// and a failed parse never keeps the old number.
        /// </summary>
        public void Refresh()
        {
            // If the lookup yields its "-2" fallback, TryParse succeeds with -2. The assignment in
            // the branch handles text that is not an integer, such as an empty entry.
            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "BadDiscs", "-2"), out _BadDiscs))
                _BadDiscs = -2;

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "GoodDiscs", "-2"), out _GoodDiscs))
                _GoodDiscs = -2;

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "ReadingErrors", "-2"), out _ReadingErrors))
                _ReadingErrors = -2;

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "ReadingErrorsMedia", "-2"), out _ReadingErrorsMedia))
                _ReadingErrorsMedia = -2;

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "RecordingErrors", "-2"), out _RecordingErrors))
                _RecordingErrors = -2;

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "RecordingErrors", "-2"), out _RecordingErrors))
                _RecordingErrors = -2;        

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "VerifyingErrors", "-2"), out _VerifyingErrors))
                _VerifyingErrors = -2;

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "VerifyingErrorsMedia", "-2"), out _VerifyingErrorsMedia))
                _VerifyingErrorsMedia = -2;

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "DriveNotReady", "-2"),out _DriveNotReady))
                _DriveNotReady = -2;

            // With IDNumber 1 this reads DriveDesc1 from "System". The description, letter and
            // location are stored without parsing.
            _DriveDesc = StatusFile.GetEntryValueWithDefault("System", "DriveDesc" + IDNumber.ToString(), "-2");

            _DriveLetter = StatusFile.GetEntryValueWithDefault("System", "DriveLetter" + IDNumber.ToString(), "-2");

            _DriveLocation = StatusFile.GetEntryValueWithDefault("System", "DriveLocation" + IDNumber.ToString(), "-2");

            // DriveState and DrivePercent are parsed like the counters, with -2 on failure.
            if (!int.TryParse(StatusFile.GetEntryValueWithDefault("System", "DriveState" + IDNumber.ToString(), "-2"), out _DriveState))
                _DriveState = -2;

            if (!int.TryParse(StatusFile.GetEntryValueWithDefault("System", "DrivePercent" + IDNumber.ToString(), "-2"), out _DrivePercent))
                _DrivePercent = -2;

            _DriveJob = StatusFile.GetEntryValueWithDefault("System", "DriveJob" + IDNumber.ToString(), "-2");

            _DriveDisc = StatusFile.GetEntryValueWithDefault("System", "DriveDisc" + IDNumber.ToString(), "-2");
        }

        #endregion

        #region Properties

        /// <summary>
        /// The properties only return the cached fields and never reread the file.
        /// </summary>
        public int BadDiscs { get { return _BadDiscs; } }

        public int GoodDiscs { get { return _GoodDiscs; } }

        public int ReadingErrors { get { return _ReadingErrors; } }

        public int ReadingErrorsMedia { get { return _ReadingErrorsMedia; } }

        public int RecordingErrors { get { return _RecordingErrors; } }

        public int VerifyingErrors { get { return _VerifyingErrors; } }

        public int VerifyingErrorsMedia { get { return _VerifyingErrorsMedia; } }

        public int DriveNotReady { get { return _DriveNotReady; } }

        public string DriveDesc { get { return _DriveDesc; }  }

        public string DriveLetter { get { return _DriveLetter; } }

        public string DriveLocation { get { return _DriveLocation; } }

        public int DriveState { get { return _DriveState; } }

        public int DrivePercent { get { return _DrivePercent; } }

        public string DriveJob { get { return _DriveJob; } }

        public string DriveDisc { get { return _DriveDisc; } }

        #endregion

    }


}
