/*
 * Test archive: writes a few small DICOM files with dcmtk's dump2dcm, indexes them for two AE titles
 * (ARCH1, ARCH2), serves them from two dcmqrscp processes on 127.0.0.1 (ARCH1 on ArchivePort, ARCH2 on
 * SecondArchivePort, as two archives), and runs a storescp as the move destination (DESTAE). All
 * processes are started here and killed on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Lanbero.RobotManager.ActiveMediaCreator.ViewModels;

namespace Lanbero.RobotManager.ActiveMediaCreator.Tests
{
    /// <summary>
    /// Needs dcmqridx, dump2dcm, dcmqrscp and storescp on the PATH, because Start names them
    /// without a folder and with UseShellExecute off.
    /// </summary>
    public sealed class DicomArchive : IDisposable
    {
        /// <summary>
        /// Both archive processes read the same config and AE table, so each serves ARCH1 and
        /// ARCH2; Station picks the port by title.
        /// </summary>
        private readonly Process archive;
        private readonly Process secondArchive;
        private readonly Process destination;

        /// <summary>
        /// Folder holds one subfolder per AE title, the config and ReceivedFolder; Dispose deletes
        /// all of it.
        /// </summary>
        public string Folder { get; private set; }
        public string ReceivedFolder { get; private set; }
        public int ArchivePort { get; private set; }
        public int SecondArchivePort { get; private set; }

        public DicomArchive()
        {
            // A new GUID-named folder each time, so runs never share files.
            Folder = Path.Combine(Path.GetTempPath(), "amc-tests-" + Guid.NewGuid().ToString("N"));
            ReceivedFolder = Path.Combine(Folder, "received");
            Directory.CreateDirectory(ReceivedFolder);
            // ARCH1: John Doe's 2024 study (two series, three images), Richard Roe's study of the same
            // day and John Doe's 2023 study. ARCH2: the first image of John Doe's 2024 study again,
            // and Jane Doe's study.
            Image("ARCH1", "a1", "DOE^JOHN", "P1", "1.2.3.1", "20240105", "1.2.3.1.1", "1", "1.2.3.1.1.1", "1");
            Image("ARCH1", "a2", "DOE^JOHN", "P1", "1.2.3.1", "20240105", "1.2.3.1.1", "1", "1.2.3.1.1.2", "2");
            Image("ARCH1", "a3", "DOE^JOHN", "P1", "1.2.3.1", "20240105", "1.2.3.1.2", "2", "1.2.3.1.2.1", "1");
            Image("ARCH1", "a4", "ROE^RICHARD", "P3", "1.2.3.3", "20240105", "1.2.3.3.1", "1", "1.2.3.3.1.1", "1");
            Image("ARCH1", "a5", "DOE^JOHN", "P1", "1.2.3.4", "20230101", "1.2.3.4.1", "1", "1.2.3.4.1.1", "1");
            // Written in UTF-8 without (0008,0005): readable only through the fallback charset.
            Image("ARCH1", "a6", "M\u00dcLLER^HANS", "P5", "1.2.3.5", "20240105", "1.2.3.5.1", "1", "1.2.3.5.1.1", "1");
            // Repeats a1's UIDs, so a query over both stations meets the same study, series and
            // image twice.
            Image("ARCH2", "b1", "DOE^JOHN", "P1", "1.2.3.1", "20240105", "1.2.3.1.1", "1", "1.2.3.1.1.1", "1");
            Image("ARCH2", "b2", "DOE^JANE", "P2", "1.2.3.2", "20240110", "1.2.3.2.1", "1", "1.2.3.2.1.1", "1");
            // dcmqridx takes the storage folder followed by the files to index; it runs once per
            // AE after all images are written.
            foreach (string ae in new[] { "ARCH1", "ARCH2" })
                Run("dcmqridx", Path.Combine(Folder, ae) + " " + string.Join(" ", Directory.GetFiles(Path.Combine(Folder, ae), "*.dcm")));

            // Three free ports taken from the system.
            ArchivePort = FreePort();
            SecondArchivePort = FreePort();
            int destinationPort = FreePort();
            string config = Path.Combine(Folder, "dcmqrscp.cfg");
            // The HostTable entry lets a move name DESTAE and reach storescp on destinationPort;
            // the AETable maps each title to its storage folder.
            File.WriteAllText(config,
                "NetworkTCPPort = " + ArchivePort + "\nMaxPDUSize = 16384\nMaxAssociations = 16\n" +
                "HostTable BEGIN\ndest = (DESTAE, 127.0.0.1, " + destinationPort + ")\nHostTable END\n" +
                "VendorTable BEGIN\nVendorTable END\nAETable BEGIN\n" +
                "ARCH1 " + Path.Combine(Folder, "ARCH1") + " R (200, 1024mb) ANY\n" +
                "ARCH2 " + Path.Combine(Folder, "ARCH2") + " R (200, 1024mb) ANY\nAETable END\n");
            // Each instance listens on the port given last on its command line, which lets both
            // share one config file.
            archive = Start("dcmqrscp", "-c " + config + " " + ArchivePort, false);
            secondArchive = Start("dcmqrscp", "-c " + config + " " + SecondArchivePort, false);
            // storescp accepts as DESTAE and writes what it receives into ReceivedFolder.
            destination = Start("storescp", "-aet DESTAE -od " + ReceivedFolder + " " + destinationPort, false);
            // The processes start asynchronously; the constructor returns only after all three
            // ports accept a connection, otherwise WaitForPort throws after 10 s.
            WaitForPort(ArchivePort);
            WaitForPort(SecondArchivePort);
            WaitForPort(destinationPort);
        }

        public StationViewModel Station(string aeTitle)
        {
            // ARCH2 gets SecondArchivePort; every other title, "NOBODY" included, gets
            // ArchivePort.
            return new StationViewModel { AETitle = aeTitle, Host = "127.0.0.1", Port = aeTitle == "ARCH2" ? SecondArchivePort : ArchivePort, Description = aeTitle, IsQueryTarget = true };
        }

        /// <summary>Waits up to 10 s until the destination holds count files.</summary>
        public string[] WaitForReceivedFiles(int count)
        {
            // Polls every 100 ms; on timeout it returns what is there, possibly fewer than count,
            // so callers check the length.
            DateTime end = DateTime.Now.AddSeconds(10);
            // Counts every file in the folder, not only those of the latest move.
            string[] files = Directory.GetFiles(ReceivedFolder);
            while (files.Length < count && DateTime.Now < end)
            {
                Thread.Sleep(100);
                files = Directory.GetFiles(ReceivedFolder);
            }
            return files;
        }

        public void Dispose()
        {
            foreach (Process p in new[] { archive, secondArchive, destination })
            {
                // Kills only a process still running and waits up to 5 s; an
                // InvalidOperationException from a process already gone is ignored so the others
                // are still stopped.
                try { if (!p.HasExited) p.Kill(); p.WaitForExit(5000); } catch (InvalidOperationException) { }
            }
            // A folder still in use raises IOException, which is ignored.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Writes a dump2dcm text for one image under the AE's folder and converts it to
        /// &lt;name&gt;.dcm next to it.
        /// </summary>
        private void Image(string ae, string name, string patientsName, string patientId, string studyUid, string studyDate,
            string seriesUid, string seriesNumber, string sopUid, string instanceNumber)
        {
            string dir = Path.Combine(Folder, ae);
            Directory.CreateDirectory(dir);
            string dump = Path.Combine(dir, name + ".txt");
            // A Secondary Capture object in explicit little endian with no (0008,0005); rows and
            // columns of 2 at 8 bits give the 4 pixel bytes 00 to 03. Accession is "ACC" plus the
            // patient ID, and the description "Study of " plus the patient ID.
            File.WriteAllText(dump,
                "(0002,0001) OB 00\\01\n(0002,0002) UI =SecondaryCaptureImageStorage\n(0002,0003) UI [" + sopUid + "]\n" +
                "(0002,0010) UI =LittleEndianExplicit\n(0008,0016) UI =SecondaryCaptureImageStorage\n(0008,0018) UI [" + sopUid + "]\n" +
                "(0008,0020) DA [" + studyDate + "]\n(0008,0030) TM [101500]\n(0008,0050) SH [ACC" + patientId + "]\n" +
                "(0008,0060) CS [OT]\n(0008,1030) LO [Study of " + patientId + "]\n(0010,0010) PN [" + patientsName + "]\n" +
                "(0010,0020) LO [" + patientId + "]\n(0010,0030) DA [19700101]\n(0010,0040) CS [M]\n(0020,000d) UI [" + studyUid + "]\n" +
                "(0020,000e) UI [" + seriesUid + "]\n(0020,0010) SH [1]\n(0020,0011) IS [" + seriesNumber + "]\n(0020,0013) IS [" + instanceNumber + "]\n" +
                "(0028,0002) US 1\n(0028,0004) CS [MONOCHROME2]\n(0028,0010) US 2\n(0028,0011) US 2\n(0028,0100) US 8\n(0028,0101) US 8\n" +
                "(0028,0102) US 7\n(0028,0103) US 0\n(7fe0,0010) OB 00\\01\\02\\03\n");
            // Any failure of dump2dcm throws through Run.
            Run("dump2dcm", "+te " + dump + " " + Path.Combine(dir, name + ".dcm"));
        }

        private static void Run(string program, string arguments)
        {
            using (Process p = Start(program, arguments, true))
            {
                // A timeout short-circuits before ExitCode is read; a timeout or nonzero exit
                // throws with the tool's stderr.
                if (!p.WaitForExit(10000) || p.ExitCode != 0)
                    throw new InvalidOperationException(program + " failed: " + p.StandardError.ReadToEnd());
            }
        }

        private static Process Start(string program, string arguments, bool readErrors)
        {
            // Only the short-lived tools that Run reads stderr from get it redirected; a
            // redirected stream nobody reads can fill up and stall the long-running servers.
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = readErrors };
            return Process.Start(info);
        }

        /// <summary>
        /// Binding port 0 on loopback lets the system pick a free port, which is read and then
        /// released for a server to take.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Retries a connection every 100 ms and rethrows the SocketException once 10 s have
        /// passed.
        /// </summary>
        private static void WaitForPort(int port)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (true)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        // A successful connect shows the process is listening; the using block
                        // closes the client right away.
                        client.Connect(IPAddress.Loopback, port);
                        return;
                    }
                }
                catch (SocketException)
                {
                    if (DateTime.Now > end) throw;
                    Thread.Sleep(100);
                }
            }
        }
    }
}
