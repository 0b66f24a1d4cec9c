/*
 * Tracks one drive in the robot by reading its entries from the System section of the status file,
 * where each key carries this object's IDNumber as a suffix, so IDNumber 1 reads DriveState1,
 * DrivePercent1, DriveJob1 and DriveDisc1. Refresh reads the drive's state, progress percentage,
 * current job and current disc. The getters return whatever Refresh last stored, so Refresh must
 * be called before any of these four reflect the file. Numbers that are absent or unreadable
 * become -2, and absent text entries become the string "-2".
 */
using System;
using System.Linq;
using Lanbero.Library;

namespace Lanbero.RobotDevice.Primera.SDK3_25
{
	/// <summary>
	/// This class represents the state of the drive objects reported
	/// </summary>
	public class PrimeraDriveStatus : SDK3_25PrimeraStatusFileObject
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

		/// <summary>
		/// Constructor for PrimeraDriveStatus - Index and ID are identical
		/// </summary>
		/// <param name="thisIndex">The Index and ID of the associated object</param>
		/// <param name="thisID">Also the Index and ID</param>
		/// <param name="thisFilename">The associated status file to query</param>
		public PrimeraDriveStatus(string thisIndex, string thisID, string thisFilename)
			: base(thisIndex, thisID, thisFilename, false)
		{ }

		/// <summary>
		/// Refresh pulls in contents from the status file for this object
		/// </summary>
		public void Refresh()
		{
			// Numeric in nature
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault("System", "DriveState" + IDNumber.ToString(), "-2"), out _DriveState)) { _DriveState = -2; }
			// As with DriveState just above, the explicit -2 replaces the 0 that a failed TryParse
			// leaves, so an unparseable percentage such as "50%" reads as -2 rather than 0.
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault("System", "DrivePercent" + IDNumber.ToString(), "-2"), out _DrivePercent)) { _DrivePercent = -2; }
			// Job and disc are stored as raw text, so when the entry is absent the value is the
			// string "-2", not null or empty.
			_DriveJob = StatusFile.GetEntryValueWithDefault("System", "DriveJob" + IDNumber.ToString(), "-2");
			_DriveDisc = StatusFile.GetEntryValueWithDefault("System", "DriveDisc" + IDNumber.ToString(), "-2");
		}

		/// <summary>
		/// The number of "bad" discs
		/// </summary>
		public int BadDiscs
		{
			get { return _BadDiscs; }
		}  // Number of print-only media that did not verify

		/// <summary>
		/// The number of "good" discs
		/// </summary>
		public int GoodDiscs
		{
			get { return _GoodDiscs; }
		} // number of print-only media that verified

		/// <summary>
		/// The cumulative number of reading errors reported by the drive
		/// </summary>
		public int ReadingErrors
		{
			get { return _ReadingErrors; }
		} // Cumulative number of driver reading errors for this drive

		/// <summary>
		/// The cumulative number of reading errors encountered relating to the media
		/// </summary>
		public int ReadingErrorsMedia
		{
			get { return _ReadingErrorsMedia; }
		}  // Cumulative number of non-verify reading media errors

		/// <summary>
		/// The cumulative number of recording errors
		/// </summary>
		public int RecordingErrors
		{
			get { return _RecordingErrors; }
		} // Cumulative number of device reading errors

		/// <summary>
		/// The cumulative number of verification errors
		/// </summary>
		public int VerifyingErrors
		{
			get { return _VerifyingErrors; }
		}  // Cumulative number of verify errors

		/// <summary>
		/// The cumulative number of media verification errors experienced
		/// </summary>
		public int VerifyingErrorsMedia
		{
			get { return _VerifyingErrorsMedia; }
		} // Cumulative number of no-verify reading errors

		/// <summary>
		/// The cumulative number of times the drive has reported "not ready"
		/// </summary>
		public int DriveNotReady
		{
			get { return _DriveNotReady; }
		} // Cumulative number of device not ready events

		/// <summary>
		/// The device driver text version of the drive description and vendor
		/// </summary>
		public string DriveDesc
		{
			get { return _DriveDesc; }
		}

		/// <summary>
		/// The drive letter for this drive
		/// </summary>
		public string DriveLetter
		{
			get { return _DriveLetter; }
		}

		/// <summary>
		/// The physical location of the drive in the robot
		/// </summary>
		public string DriveLocation
		{
			get { return _DriveLocation; }
		}

		/// <summary>
		/// The current state of the drive
		/// </summary>
		public int DriveState
		{
			// Holds -2 when the DriveState entry was absent or not an integer.
			get { return _DriveState; }
		}

		/// <summary>
		/// The percent of operation towards current state completed
		/// </summary>
		public int DrivePercent
		{
			// Read in the same Refresh as DriveState, so the two describe the same moment; -2
			// signals an unreadable or absent value rather than a progress figure.
			get { return _DrivePercent; }
		}

		/// <summary>
		/// The current job running on the drive
		/// </summary>
		public string DriveJob
		{
			// Holds "-2" as text when the status file has no DriveJob entry for this drive.
			get { return _DriveJob; }
		}

		/// <summary>
		/// The disc currently in the drive
		/// </summary>
		public string DriveDisc
		{
			// Like DriveJob, this returns "-2" as text when the entry is absent, so a caller must
			// test for that string rather than for null.
			get { return _DriveDisc; }
		}
	}
}
