/*
 * Writes small key=value control files into the robot's hot folder, one per call: a bin check
 * request, or a kiosk mode change with Value 1 to set it and 0 to clear it. Each method creates
 * its file under a fixed name, writes the message lines and closes it. Set and clear both use
 * Kiosk.ptm, so a second call made before the robot takes the file replaces it, and only the last
 * value counts.
 */
using System.IO;

namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public static class PrimeraMessages
    {
        public static void CheckBinsMessage(string HotfolderPath, string RobotName)
        {
            // StreamWriter creates the file, or truncates an existing file of the same name.
            TextWriter NewMessageFile = new StreamWriter(Path.Combine(HotfolderPath, "CheckBins.ptm"));

            NewMessageFile.WriteLine("Message=CHECK_DISCSINBIN");
            NewMessageFile.WriteLine("ClientID=Administrator");
            NewMessageFile.WriteLine("RobotName="+RobotName);

            NewMessageFile.Flush();
            NewMessageFile.Close();
        }

        public static void SetKioskModeMessage(string HotfolderPath, string RobotName)
        {
            TextWriter NewMessageFile = new StreamWriter(Path.Combine(HotfolderPath, "Kiosk.ptm"));

            NewMessageFile.WriteLine("Message=CHANGE_KIOSK_MODE");
            NewMessageFile.WriteLine("Value=1");
            NewMessageFile.WriteLine("ClientID=Administrator");
            NewMessageFile.WriteLine("RobotName=" + RobotName);

            NewMessageFile.Flush();
            NewMessageFile.Close();
        }

        public static void ClearKioskModeMessage(string HotfolderPath, string RobotName)
        {
            TextWriter NewMessageFile = new StreamWriter(Path.Combine(HotfolderPath, "Kiosk.ptm"));

            NewMessageFile.WriteLine("Message=CHANGE_KIOSK_MODE");
            NewMessageFile.WriteLine("Value=0");
            NewMessageFile.WriteLine("ClientID=Administrator");
            NewMessageFile.WriteLine("RobotName=" + RobotName);

            NewMessageFile.Flush();
            NewMessageFile.Close();
        }
    }
}
