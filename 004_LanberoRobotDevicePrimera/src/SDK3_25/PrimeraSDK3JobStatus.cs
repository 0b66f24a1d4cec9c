/*
 * Holds a snapshot of one job's entries, read through the inherited StatusFile under this object's
 * ID. Refresh re-reads every entry and overwrites all thirteen fields; the properties only return
 * what the last Refresh stored. Until Refresh first runs, the numbers read 0 and the strings read
 * null, so it must be called before the values mean anything.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25 {
using System;

public class PrimeraSDK3JobStatus : SDK3_25PrimeraStatusFileObject
{
    string _JobErrorString;
    int _JobErrorNumber;
    int _JobsAhead;
    int _DiscsAhead;
    string _CurrentStatus;
    int _GoodDiscs;
    int _BadDiscs;
    int _DiscsRemaining;
    int _JobState;
    int _LoadDiscState;
    int _LoadDiscDrive;
    string _TimeCompleted;
    string _TimeStarted;

    /// <summary>
    /// The last argument to the base constructor is fixed at false for every job status.
    /// </summary>
    public PrimeraSDK3JobStatus(string thisIndex, string thisID, string thisFilename) :
        base(thisIndex, thisID, thisFilename, false)
    {
    }

    public void Refresh()
    {
        // String entries are stored as read, so a missing entry shows up as the text "-2", not
        // null or empty.
        _JobErrorString = (string) StatusFile.GetEntryValueWithDefault(ID, "JobErrorString", "-2");
        // One check covers both failure cases. A missing entry falls back to "-2", which parses to
        // -2. Text such as "abc", or a number too large for an int such as "9999999999", makes
        // TryParse fail, and the field is then forced to -2.
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "JobErrorNumber", "-2"), out _JobErrorNumber)) {
            _JobErrorNumber = -2;
        }
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "JobsAhead", "-2"), out _JobsAhead)) {
            _JobsAhead = -2;
        }
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "DiscsAhead", "-2"), out _DiscsAhead)) {
            _DiscsAhead = -2;
        }
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "GoodDiscs",  "-2"), out _GoodDiscs)) {
            _GoodDiscs = -2;
        }
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "BadDiscs",  "-2"), out _BadDiscs)) {
            _BadDiscs = -2;
        }
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "DiscsRemaining",  "-2"), out _DiscsRemaining)) {
            _DiscsRemaining = -2;
        }
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "JobState",  "-2"), out _JobState)) {
            _JobState = -2;
        }
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "LoadDiscState",  "-2"), out _LoadDiscState)) {
            _LoadDiscState = -2;
        }
        if (!Int32.TryParse((string) StatusFile.GetEntryValueWithDefault(ID, "LoadDiscDrive",  "-2"), out _LoadDiscDrive)) {
            _LoadDiscDrive = -2;
        }
        // These three strings are not validated, so callers must compare them against "-2" to
        // detect a missing entry.
        _CurrentStatus = (string) StatusFile.GetEntryValueWithDefault(ID, "CurrentStatus", "-2");
        _TimeCompleted = (string) StatusFile.GetEntryValueWithDefault(ID, "TimeCompleted",  "-2");
        _TimeStarted = (string) StatusFile.GetEntryValueWithDefault(ID, "TimeStarted",  "-2");
    }

    /// <summary>
    /// Each getter returns the value from the most recent Refresh and never reads the file itself.
    /// </summary>
    public string JobErrorString { get { return _JobErrorString; } }
    public int JobErrorNumber { get { return _JobErrorNumber; } }
    public int JobsAhead { get { return _JobsAhead; } }
    public int DiscsAhead { get { return _DiscsAhead; } }
    public string CurrentStatus {get {return _CurrentStatus;}}
    public int GoodDiscs { get { return _GoodDiscs; } }
    public int BadDiscs { get { return _BadDiscs; } }
    public int DiscsRemaining { get { return _DiscsRemaining; } }
    public int JobState { get { return _JobState; } }
    public int LoadDiscState { get { return _LoadDiscState; } }
    public int LoadDiscDrive { get { return _LoadDiscDrive; } }
    public string TimeCompleted {get {return _TimeCompleted;}}
    public string TimeStarted {get {return _TimeStarted;}}

}   // class PrimeraSDK3JobStatus

}   // namespace
