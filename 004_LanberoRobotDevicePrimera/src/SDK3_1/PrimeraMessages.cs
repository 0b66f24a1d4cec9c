/*
 * Writes control message files into the hot folder. Each method creates or overwrites a fixed-name
 * .ptm file with Message, ClientID and RobotName lines, then flushes and closes it before
 * returning.
 */
using System.IO;

namespace Lanbero.RobotDevice.Primera.SDK3_1
{
    public static class PrimeraMessages
    {
        public static void CheckBinsMessage(string HotfolderPath, string RobotName)
        {
            // A repeated call replaces any existing CheckBins.ptm.
            TextWriter msgFile = new StreamWriter(Path.Combine(HotfolderPath, "CheckBins.ptm"));
            msgFile.WriteLine("Message=CHECK_DISCSINBIN");
            msgFile.WriteLine("ClientID=Administrator");
            msgFile.WriteLine("RobotName=" + RobotName);
            msgFile.Flush();
            msgFile.Close();
        }

        public static void SetKioskModeMessage(string HotfolderPath, string RobotName)
        {
            TextWriter msgFile = new StreamWriter(Path.Combine(HotfolderPath, "Kiosk.ptm"));
            msgFile.WriteLine("Message=CHANGE_KIOSK_MODE");
            // 1 switches kiosk mode on; ClearKioskModeMessage writes the same Kiosk.ptm with 0, so
            // whichever call runs last decides the file's content.
            msgFile.WriteLine("Value=1");
            msgFile.WriteLine("ClientID=Administrator");
            msgFile.WriteLine("RobotName=" + RobotName);

            msgFile.Flush();
            msgFile.Close();
        }

        public static void ClearKioskModeMessage(string HotfolderPath, string RobotName)
        {
            TextWriter msgFile = new StreamWriter(Path.Combine(HotfolderPath, "Kiosk.ptm"));
            msgFile.WriteLine("Message=CHANGE_KIOSK_MODE");
            msgFile.WriteLine("Value=0");
            msgFile.WriteLine("ClientID=Administrator");
            msgFile.WriteLine("RobotName=" + RobotName);
            msgFile.Flush();
            msgFile.Close();
        }

    }
}
