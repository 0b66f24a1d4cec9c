/*
 * Holds a snapshot of one job's entries from the robot's status file, read from the section named
 * by ID. Nothing is read at construction. Refresh copies every entry into the private fields, and
 * the getters only return what the last Refresh stored, so callers must call Refresh first and
 * again whenever they want newer values. Before the first Refresh the integer properties read 0
 * and the text properties read null. After it, an absent or non-numeric number becomes -2, and an
 * absent text entry becomes the string "-2".
 */
using System.Linq;
using Lanbero.Library;

namespace Lanbero.RobotDevice.Primera.SDK3_1
{
	/// <summary>
	/// This class represents information about jobs, both system and queued
	/// </summary>
	public class PrimeraSDK3JobStatus : SDK3_1PrimeraStatusFileObject
	{
		/// <summary>
		/// Text value that holds the string "-2", rather than null, when the entry is absent after
		/// Refresh.
		/// </summary>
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

		/// <summary>
		/// Constructor for PrimeraSDK3JobStatus
		/// </summary>
		/// <param name="thisIndex">The string version of the status number or index (-1 for current job, 0 for queued jobs)</param>
		/// <param name="thisID">The status object ID</param>
		/// <param name="thisFilename">The status file for this query</param>
		public PrimeraSDK3JobStatus(string thisIndex, string thisID, string thisFilename)
			: base(thisIndex, thisID, thisFilename, false)
		{ }

		/// <summary>
		/// Refresh pulls in contents from the status file for this object
		/// </summary>
		public void Refresh()
		{
			// Text entries are stored as read, with no parsing, so an absent JobErrorString comes
			// back as the two-character string "-2" and callers must compare against that rather
			// than test for null or empty.
			_JobErrorString = StatusFile.GetEntryValueWithDefault(ID, "JobErrorString", "-2");
			// int.TryParse sets its out value to 0 on failure, so the explicit -2 keeps an
			// unreadable entry apart from a genuine zero; for example "7" gives 7, while "n/a"
			// first yields 0 and is then overwritten with -2.
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "JobErrorNumber", "-2"), out _JobErrorNumber)) { _JobErrorNumber = -2; }
			// The default "-2" parses cleanly, so an absent JobsAhead reaches -2 through the
			// successful TryParse path, not through the failure branch.
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "JobsAhead", "-2"), out _JobsAhead)) { _JobsAhead = -2; }
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "DiscsAhead", "-2"), out _DiscsAhead)) { _DiscsAhead = -2; }
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "GoodDiscs", "-2"), out _GoodDiscs)) { _GoodDiscs = -2; }
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "BadDiscs", "-2"), out _BadDiscs)) { _BadDiscs = -2; }
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "DiscsRemaining", "-2"), out _DiscsRemaining)) { _DiscsRemaining = -2; }
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "JobState", "-2"), out _JobState)) { _JobState = -2; }
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "LoadDiscState", "-2"), out _LoadDiscState)) { _LoadDiscState = -2; }
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault(ID, "LoadDiscDrive", "-2"), out _LoadDiscDrive)) { _LoadDiscDrive = -2; }
			_CurrentStatus = StatusFile.GetEntryValueWithDefault(ID, "CurrentStatus", "-2");
			// Timestamps are kept as raw strings, unparsed, so their format is whatever the status
			// file holds.
			_TimeCompleted = StatusFile.GetEntryValueWithDefault(ID, "TimeCompleted", "-2");
			_TimeStarted = StatusFile.GetEntryValueWithDefault(ID, "TimeStarted", "-2");
		}

		/// <summary>
		/// The text representation of the job error
		/// </summary>
		public string JobErrorString
		{
			get { return _JobErrorString; }
		}

		/// <summary>
		/// The numeric equivalent of the job error string
		/// </summary>
		public int JobErrorNumber
		{
			get { return _JobErrorNumber; }
		}

		/// <summary>
		/// The number of jobs ahead of this one, including this one
		/// </summary>
		public int JobsAhead
		{
			get { return _JobsAhead; }
		}

		/// <summary>
		/// Te number of discs ahead, including this one
		/// </summary>
		public int DiscsAhead
		{
			get { return _DiscsAhead; }
		}

		/// <summary>
		/// The text representation of the current status of the job
		/// </summary>
		public string CurrentStatus
		{
			get { return _CurrentStatus; }
		}

		/// <summary>
		/// The number of "good" discs
		/// </summary>
		public int GoodDiscs
		{
			get { return _GoodDiscs; }
		}

		/// <summary>
		/// The number of "bad" discs
		/// </summary>
		public int BadDiscs
		{
			get { return _BadDiscs; }
		}

		/// <summary>
		/// The number of discs remaining to be duplicated
		/// </summary>
		public int DiscsRemaining
		{
			get { return _DiscsRemaining; }
		}

		/// <summary>
		/// The current state of the job
		/// </summary>
		public int JobState
		{
			get { return _JobState; }
		}

		/// <summary>
		/// The current state of the disc loading process
		/// </summary>
		public int LoadDiscState
		{
			get { return _LoadDiscState; }
		}

		/// <summary>
		/// Which drive the disc is being loaded into
		/// </summary>
		public int LoadDiscDrive
		{
			get { return _LoadDiscDrive; }
		}

		/// <summary>
		/// The timestamp for when the job was completed
		/// </summary>
		public string TimeCompleted
		{
			get { return _TimeCompleted; }
		}

		/// <summary>
		/// The timestamp for when the job was started
		/// </summary>
		public string TimeStarted
		{
			get { return _TimeStarted; }
		}
	}
}
