/*
 * DICOM for the server's tests: images written with dcmtk's dump2dcm, sent with storescu and echoed
 * with echoscu to the server's receiver on 127.0.0.1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Lanbero.RobotManager.Server.Tests
{
    public static class Dicom
    {
        /// <summary>
        /// The called AE title the receiver listens with. Send always uses it; SendTo lets a test
        /// call another title.
        /// </summary>
        public const string ServerAE = "ROBOTMANAGER";

        /// <summary>Writes a CT image of the given patient, study and series with pixelBytes of pixel data.</summary>
        public static string Image(string folder, string patientsName, string patientId, string studyUid, string seriesUid, string sopUid, int pixelBytes = 1000)
        {
            // The pixel data is pixelBytes zero bytes in a .raw file named after the SOP UID, next
            // to the dump and the .dcm.
            Directory.CreateDirectory(folder);
            string pixels = Path.Combine(folder, sopUid + ".raw");
            File.WriteAllBytes(pixels, new byte[pixelBytes]);
            string dump = Path.Combine(folder, sopUid + ".txt");
            // The text dump lists one tag per line for dump2dcm. The pixel element refers to the
            // .raw file by its path, so dump2dcm reads the bytes from there.
            File.WriteAllText(dump,
                "(0002,0001) OB 00\\01\n(0002,0002) UI =CTImageStorage\n(0002,0003) UI [" + sopUid + "]\n(0002,0010) UI =LittleEndianExplicit\n" +
                "(0008,0016) UI =CTImageStorage\n(0008,0018) UI [" + sopUid + "]\n(0008,0020) DA [20240105]\n(0008,0021) DA [20240105]\n" +
                "(0008,0060) CS [CT]\n(0008,0090) PN [Referring^Doctor]\n(0008,1030) LO [Study of " + patientId + "]\n(0008,103e) LO [Series " + seriesUid + "]\n" +
                "(0010,0010) PN [" + patientsName + "]\n(0010,0020) LO [" + patientId + "]\n(0010,0030) DA [19700102]\n" +
                "(0020,000d) UI [" + studyUid + "]\n(0020,000e) UI [" + seriesUid + "]\n(0020,0013) IS [1]\n(7fe0,0010) OB =" + pixels + "\n");
            string file = Path.Combine(folder, sopUid + ".dcm");
            // The throwing overload of Run is used, so a dump that dump2dcm cannot convert fails
            // the test at once, with the tool's output in the message.
            Run("dump2dcm", "+te \"" + dump + "\" \"" + file + "\"");
            return file;
        }

        /// <summary>Sends the files in one association; the count of stores the server answered with Success.</summary>
        public static int Send(int port, string callingAE, params string[] files)
        {
            // The files go to ServerAE, the title the receiver is started with.
            return SendTo(ServerAE, port, callingAE, files);
        }

        public static int SendTo(string calledAE, int port, string callingAE, params string[] files)
        {
            string output;
            // All files are quoted on one storescu command line, so they travel in a single
            // association. -v makes storescu write a line for each store response.
            Run("storescu", "-v -aet " + callingAE + " -aec " + calledAE + " 127.0.0.1 " + port + " \"" + string.Join("\" \"", files) + "\"", out output);
            // The result is counted from storescu's verbose output, not from its exit code, so a
            // refused association or a rejected store gives a lower count instead of an exception.
            // For example, three files all accepted give 3.
            return output.Split('\n').Count(line => line.Contains("Received Store Response (Success)"));
        }

        public static bool Echo(int port, string callingAE)
        {
            string output;
            // Returns true only when echoscu exits with 0, that is when the association and the
            // C-ECHO succeed.
            return Run("echoscu", "-aet " + callingAE + " -aec " + ServerAE + " 127.0.0.1 " + port, out output);
        }

        /// <summary>
        /// Throws InvalidOperationException on a nonzero exit code, with everything the program
        /// wrote.
        /// </summary>
        private static void Run(string program, string arguments)
        {
            string output;
            if (!Run(program, arguments, out output))
                throw new InvalidOperationException(program + " failed: " + output);
        }

        private static bool Run(string program, string arguments, out string output)
        {
            // The shell is not used, so both output streams can be redirected and read here.
            using (Process p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                // The output is standard output followed by standard error, both read to their end
                // before the exit code is taken.
                output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode == 0;
            }
        }
    }
}
