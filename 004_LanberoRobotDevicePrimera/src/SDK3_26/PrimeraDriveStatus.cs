/*
 * Takes a snapshot of one drive's counters and state from the status file each time Refresh runs,
 * and the properties return only that snapshot. Disc and error counts come from the drive's own
 * section, named by ID. Description, letter, location, state, percent, job and disc come from the
 * System section, under keys ending in IDNumber. Before the first Refresh the counts read 0 and
 * the text values null.
 */
using System;

namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public class PrimeraDriveStatus : SDK3_26PrimeraStatusFileObject
    {
        private int _BadDiscs;
        private int _GoodDiscs;
        private int _ReadingErrors;
        private int _ReadingErrorsMedia;
        private int _RecordingErrors;
        private int _VerifyingErrors;
        private int _VerifyingErrorsMedia;
        private int _DriveNotReady;
        private string _DriveDesc;
        private string _DriveLetter;
        private string _DriveLocation;
        private int _DriveState;
        private int _DrivePercent;
        private string _DriveJob;
        private string _DriveDisc;

        public PrimeraDriveStatus(string thisIndex,
                                            string thisID, 
                                            string thisFilename)
            : base(thisIndex, thisID, thisFilename,false)
        {
            
        }

        /// <summary>
        /// Overwrites every field on each call, so a field never keeps a value from an earlier
        /// call.
        /// </summary>
        public void Refresh()
        {
            // TryParse leaves 0 in the field when it fails, so the -2 assignment keeps an
            // unreadable entry apart from a real zero count. A missing key returns the default
            // "-2", which parses straight to -2, while text such as "n/a" fails and is reset to
            // -2.
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "BadDiscs","-2"), out _BadDiscs))
                _BadDiscs = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "GoodDiscs", "-2"), out _GoodDiscs))
                _GoodDiscs = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "ReadingErrors", "-2"), out _ReadingErrors))
                _ReadingErrors = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "ReadingErrorsMedia", "-2"), out _ReadingErrorsMedia))
                _ReadingErrorsMedia = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "RecordingErrors", "-2"), out _RecordingErrors))
                _RecordingErrors = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "RecordingErrors", "-2"), out _RecordingErrors))
                _RecordingErrors = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "VerifyingErrors", "-2"), out _VerifyingErrors))
                _VerifyingErrors = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "VerifyingErrorsMedia", "-2"), out _VerifyingErrorsMedia))
                _VerifyingErrorsMedia = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault(ID, "DriveNotReady", "-2"), out _DriveNotReady))
                _DriveNotReady = -2;
            // Text values are stored as returned, so a missing entry gives the string "-2" rather
            // than null, and callers must compare against that text.
            _DriveDesc = StatusFile.GetEntryValueWithDefault("System", "DriveDesc" + IDNumber.ToString(), "-2");
            _DriveLetter = StatusFile.GetEntryValueWithDefault("System", "DriveLetter" + IDNumber.ToString(), "-2");
            _DriveLocation = StatusFile.GetEntryValueWithDefault("System", "DriveLocation" + IDNumber.ToString(), "-2");
            // Keys are the name plus IDNumber, so a drive whose IDNumber is 0 reads DriveState0
            // and DrivePercent0 from System.
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault("System", "DriveState" + IDNumber.ToString(), "-2"), out _DriveState))
                _DriveState = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault("System", "DrivePercent" + IDNumber.ToString(), "-2"), out _DrivePercent))
                _DrivePercent = -2;
            // DriveJob and DriveDisc are kept as text and never parsed, so a numeric job value is
            // not checked here.
            _DriveJob = StatusFile.GetEntryValueWithDefault("System", "DriveJob" + IDNumber.ToString(), "-2");
            _DriveDisc = StatusFile.GetEntryValueWithDefault("System", "DriveDisc" + IDNumber.ToString(), "-2");
        }

        /// <summary>
        /// Each getter returns the value stored by the last Refresh and does not read the file.
        /// </summary>
        public int BadDiscs
        {
            get
            {
                return _BadDiscs;
            }
        }

        public int GoodDiscs
        {
            get
            {
                return _GoodDiscs;
            }
        }

        public int ReadingErrors
        {
            get
            {
                return _ReadingErrors;
            }
        }

        public int ReadingErrorsMedia
        {
            get
            {
                return _ReadingErrorsMedia;
            }
        }

        public int RecordingErrors
        {
            get
            {
                return _RecordingErrors;
            }
        }

        public int VerifyingErrors
        {
            get
            {
                return _VerifyingErrors;
            }
        }

        public int VerifyingErrorsMedia
        {
            get
            {
                return _VerifyingErrorsMedia;
            }
        }

        public int DriveNotReady
        {
            get
            {
                return _DriveNotReady;
            }
        }

        public string DriveDesc
        {
            get
            {
                return _DriveDesc;
            }
        }

        public string DriveLetter
        {
            get
            {
                return _DriveLetter;
            }
        }

        public string DriveLocation
        {
            get
            {
                return _DriveLocation;
            }
        }

        public int DriveState
        {
            get
            {
                return _DriveState;
            }
        }

        public int DrivePercent
        {
            get
            {
                return _DrivePercent;
            }
        }

        public string DriveJob
        {
            get
            {
                return _DriveJob;
            }
        }

        public string DriveDisc
        {
            get
            {
                return _DriveDisc;
            }
        }
    }
}
