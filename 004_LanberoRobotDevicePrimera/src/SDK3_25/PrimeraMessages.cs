/*
 * Sends commands by writing small key=value files into a hot folder, each naming the target robot
 * and a fixed Administrator client ID. StreamWriter creates the file or overwrites an existing one
 * with the same name. Because Set and Clear both write Kiosk.ptm, a later call replaces an earlier
 * file that has not yet been picked up.
 */
using System;
using System.IO;

namespace Lanbero.RobotDevice.Primera.SDK3_25
{
    public static class PrimeraMessages
    {

        public static void CheckBinsMessage(String HotfolderPath, String RobotName) {
            TextWriter textWriter = new StreamWriter(Path.Combine(HotfolderPath, "CheckBins.ptm"));
            textWriter.WriteLine("Message=CHECK_DISCSINBIN");
            textWriter.WriteLine("ClientID=Administrator");
            textWriter.WriteLine("RobotName=" + RobotName);
            textWriter.Flush();
            textWriter.Close();

        }

        public static void SetKioskModeMessage(String HotfolderPath, String RobotName)  {
            TextWriter textWriter = new StreamWriter(Path.Combine(HotfolderPath, "Kiosk.ptm"));
            textWriter.WriteLine("Message=CHANGE_KIOSK_MODE");
            // Value=1 turns kiosk mode on; ClearKioskModeMessage writes the same message with
            // Value=0.
            textWriter.WriteLine("Value=1");
            textWriter.WriteLine("ClientID=Administrator");
            textWriter.WriteLine("RobotName=" + RobotName);
            textWriter.Flush();
            textWriter.Close();
        }

        public static void ClearKioskModeMessage(String HotfolderPath, String RobotName) {
            TextWriter textWriter = new StreamWriter(Path.Combine(HotfolderPath, "Kiosk.ptm"));
            textWriter.WriteLine("Message=CHANGE_KIOSK_MODE");
            textWriter.WriteLine("Value=0");
            textWriter.WriteLine("ClientID=Administrator");
            textWriter.WriteLine("RobotName=" + RobotName);
            textWriter.Flush();
            textWriter.Close();
        }
    }
}
