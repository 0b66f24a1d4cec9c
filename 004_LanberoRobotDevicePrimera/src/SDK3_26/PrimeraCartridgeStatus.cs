/*
 * Reads one ink cartridge's type and fill level from the System section of the status file, with
 * keys built from IDNumber, so cartridge 1 reads CartridgeType1 and CartridgeFill1. The values
 * stay as read until the next Refresh, and both read 0 before the first call.
 */
using System;

namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public class PrimeraCartridgeStatus : SDK3_26PrimeraStatusFileObject
    {

        private int _CartridgeType;
        private int _CartridgeFill;

        public PrimeraCartridgeStatus(string thisID,
                        string thisName,
                        string thisFilename)
            : base(thisID, thisName, thisFilename,false)
        {

        }

        /// <summary>
        /// TryParse writes 0 when it fails, so each failed parse is set back to -2.
        /// </summary>
        public void Refresh()
        {
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault("System", "CartridgeType" + IDNumber.ToString(), "-2"), out _CartridgeType))
                _CartridgeType = -2;
            if (!Int32.TryParse(StatusFile.GetEntryValueWithDefault("System", "CartridgeFill" + IDNumber.ToString(), "-2"), out _CartridgeFill))
                _CartridgeFill = -2;
       }

        public int CartridgeType
        {
            get
            {
                return _CartridgeType;
            }
        }

        public int CartridgeFill
        {
            get
            {
                return _CartridgeFill;
            }
        }

    }
}
