/*
 * Defines bin identifiers and a contract for reading how many discs a bin holds, with an event
 * raised when bins are checked.
 */
namespace Lanbero.RobotDevice
{
    using System;
    using Lanbero.Library;

    public enum BinNames
    {
        None = 0,
        LeftBin = 1,
        RightBin = 2,
        Kiosk = 3,
        Bin1 = 4,
        Bin2 = 5,
        Bin3 = 6,
        Bin4 = 7,
        Bin5 = 8,
        Bin6 = 9,

        // The Primera device's names.
        BinLeft = LeftBin,
        /// <summary>
        /// BinRight is an alias of RightBin, so both names share value 2 and compare equal.
        /// </summary>
        BinRight = RightBin,
    }

    public interface IDataReader
    {
        event EventHandler<NewOldValueEventArgs<int>> BinsChecked;
        void CheckBin(BinNames binName);
        /// <summary>
        /// Wie viele Discs sind im Bin
        /// </summary>
        int? GetDiscsInBin(BinNames binName);
    }
}
