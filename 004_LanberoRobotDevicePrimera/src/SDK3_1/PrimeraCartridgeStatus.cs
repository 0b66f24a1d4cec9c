/*
 * Reads one ink cartridge's type and fill level from the "System" section of a status file, under
 * keys suffixed with this object's IDNumber, and caches them until the next Refresh call.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_1
{
    public class PrimeraCartridgeStatus : SDK3_1PrimeraStatusFileObject
    {
        #region Local Declarations

        int _CartridgeType;
        int _CartridgeFill;

        #endregion

        #region Constructor and Refresh
        public PrimeraCartridgeStatus(string thisID, string thisName, string thisFilename)
            : base(thisID, thisName, thisFilename, false)
        {
        }

        /// <summary>
        /// For IDNumber 2 the keys are CartridgeType2 and CartridgeFill2, and a value that is not
        /// an integer is stored as -2.
        /// </summary>
        public void Refresh()
        {
            if (!int.TryParse(StatusFile.GetEntryValueWithDefault("System", "CartridgeType" + IDNumber.ToString(), "-2"), out _CartridgeType))
                _CartridgeType = -2;

            if (! int.TryParse(StatusFile.GetEntryValueWithDefault("System", "CartridgeFill" + IDNumber.ToString(), "-2"), out _CartridgeFill))
                _CartridgeFill = -2;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Both properties return 0 until Refresh first runs.
        /// </summary>
        public int CartridgeType { get { return _CartridgeType; } }

        public int CartridgeFill { get { return _CartridgeFill; } }

        #endregion

    }
}
