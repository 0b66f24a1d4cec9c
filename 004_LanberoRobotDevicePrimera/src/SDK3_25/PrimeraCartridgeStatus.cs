/*
 * Reads one ink cartridge's type and fill level from the System section of the status file, using
 * keys suffixed with this object's IDNumber, so IDNumber 2 reads CartridgeType2 and
 * CartridgeFill2. Values change only when Refresh runs, and an absent or non-numeric entry leaves
 * -2.
 */
using System.Linq;
using Lanbero.Library;

namespace Lanbero.RobotDevice.Primera.SDK3_25
{
	/// <summary>
	/// This class is the main function for the status on the cartridges on the system.  Virtually irrelevant on "PX" printers
	/// </summary>
	public class PrimeraCartridgeStatus : SDK3_25PrimeraStatusFileObject
	{
		private int _CartridgeType;
		private int _CartridgeFill;

		/// <summary>
		/// Constructor for PrimeraCartridgeStatus - ID and Name are identical
		/// </summary>
		/// <param name="thisID">The status object ID</param>
		/// <param name="thisName">The Name (ID) of the status object</param>
		/// <param name="thisFilename">The status file to query</param>
		public PrimeraCartridgeStatus(string thisID, string thisName, string thisFilename)
			: base(thisID, thisName, thisFilename, false)
		{ }

		/// <summary>
		/// Refresh pulls in contents from the status file for this object
		/// </summary>
		public void Refresh()
		{
			// Numeric in nature
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault("System", "CartridgeType" + IDNumber.ToString(), "-2"), out _CartridgeType)) { _CartridgeType = -2; }
			if (!int.TryParse(StatusFile.GetEntryValueWithDefault("System", "CartridgeFill" + IDNumber.ToString(), "-2"), out _CartridgeFill)) { _CartridgeFill = -2; }
		}

		/// <summary>
		/// Cartridge type is reported as an integer.  0 is no cartridge, 1-4 are the valid types as reported by UpdateSoftware.exe 
		/// The values that's report are additive
		/// * 1 == Black
		/// * 2 == Cyan
		/// * 4 == Magenta
		/// * 8 == Yellow
		/// </summary>
		public int CartridgeType
		{
			// Also -2 when the entry was absent or unreadable, a value that no sum of the listed
			// flags can produce.
			get { return _CartridgeType; }
		} // The type of cartridge

		/// <summary>
		/// Cartridge fill is reported as a percent of the value in the cartridge to the maximum value the cartridge can hold
		/// </summary>
		public int CartridgeFill
		{
			// A -2 here means the fill entry was missing or unreadable rather than a level, so
			// check for it before treating the value as a percentage.
			get { return _CartridgeFill; }
		} // The percent of capacity in the cartridge 
	}
}
