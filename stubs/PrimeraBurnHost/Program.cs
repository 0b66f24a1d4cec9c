/*
 * Stand-in for the Primera PTBurn burning software (a device host, not rebuilt): it serves a hot
 * folder the way the robot device code (Lanbero.RobotDevice.Primera) reads it. A robot with one
 * drive takes each job request <JobID>.JRQ and renames it <JobID>.QRJ (queued), <JobID>.INP
 * (running, one job at a time) and at the end <JobID>.DON, or <JobID>.ERR when the job cannot be
 * done (its Data folder is missing, the input bin is empty) or is aborted; .DON and .ERR stay until
 * a new job of the same ID comes. The steps of a running job (loading, recording, verifying if
 * VerifyDisc=YES, printing if the PrintLabel file exists, unloading, per copy) follow its job file,
 * one step per step delay. On every tick Status/SystemStatus.txt and Status/Robot0.txt are
 * rewritten: the robot list, the drive, the disc counts of the bins, the kiosk mode, the running job
 * under [JobList] with its CurrentStatus in a section named by the JobID, and the robot's error.
 * Message files (*.ptm) are read and deleted: ABORT ends the job named by the file in .ERR,
 * CHANGE_KIOSK_MODE switches kiosk mode (both input bins feed BinID 0 jobs), CHECK_DISCSINBIN makes
 * the robot report the discs now left in its bins.
 *
 * Usage: PrimeraBurnHost <hot folder> [--step-delay <ms>] [--error-file <file>]
 *   --step-delay  time per job step in ms (default 1000)
 *   --error-file  while this file exists the robot reports the error number written in it
 *                 (SysErrorNumber, 1 if the file holds no number) and takes no job step
 * Run under Mono with MONO_IOMAP=all, like the device code; it runs until it is stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace PrimeraBurnHost
{
    internal class Job
    {
        public string ID;
        public string FilePath;
        public DateTime Since;
        public Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Queue<string> Steps = new Queue<string>();
        public string CurrentStatus;

        public string Field(string name)
        {
            return Program.Value(Fields, name);
        }
    }

    internal static class Program
    {
        private const string RobotID = "PTRobot1";
        private const string RobotStatusFile = "Robot0.txt";
        private const int DiscsPerBin = 100;

        private static string HotFolder, StatusFolder, ErrorFile;
        private static int StepDelay = 1000;
        private static readonly List<Job> Queued = new List<Job>();
        private static Job Running;
        private static DateTime LastStep;
        private static int KioskMode;
        private static int LeftBin = DiscsPerBin, RightBin = DiscsPerBin;
        private static int LeftReported = DiscsPerBin, RightReported = DiscsPerBin;

        private static int Main(string[] args)
        {
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--step-delay") StepDelay = int.Parse(args[i + 1]);
                else if (args[i] == "--error-file") ErrorFile = Path.GetFullPath(args[i + 1]);
                else { args = new string[0]; }
            }
            if (args.Length == 0 || args.Length % 2 == 0)
            {
                Console.Error.WriteLine("Usage: PrimeraBurnHost <hot folder> [--step-delay <ms>] [--error-file <file>]");
                return 2;
            }
            HotFolder = Path.GetFullPath(args[0]);
            StatusFolder = Path.Combine(HotFolder, "Status");
            Directory.CreateDirectory(StatusFolder);
            Log("serving hot folder " + HotFolder + ", step delay " + StepDelay + " ms");

            while (true)
            {
                try
                {
                    TakeNewJobs();
                    ReadMessages();
                    Advance();
                    WriteStatus();
                }
                catch (IOException ex)
                {
                    Log("retrying after: " + ex.Message);
                }
                Thread.Sleep(Math.Max(10, Math.Min(StepDelay, 1000)));
            }
        }

        private static void Log(string text)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
        }

        private static IEnumerable<string> FilesEndingWith(string extension)
        {
            return Directory.GetFiles(HotFolder).Where(f => string.Equals(Path.GetExtension(f), extension, StringComparison.OrdinalIgnoreCase));
        }

        internal static string Value(Dictionary<string, string> values, string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : "";
        }

        private static Dictionary<string, string> ReadKeyValues(string file, Dictionary<string, string> into)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                int equals = line.IndexOf('=');
                if (equals > 0) into[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return into;
        }

        private static string Rename(Job job, string extension)
        {
            string target = Path.Combine(HotFolder, job.ID + extension);
            if (File.Exists(target)) File.Delete(target);
            File.Move(job.FilePath, target);
            job.FilePath = target;
            return target;
        }

        /// <summary>Takes each finished .JRQ, oldest first, into the queue as .QRJ; an older result of that ID goes.</summary>
        private static void TakeNewJobs()
        {
            foreach (string file in FilesEndingWith(".JRQ").OrderBy(File.GetLastWriteTime).ThenBy(f => f))
            {
                if (DateTime.Now - File.GetLastWriteTime(file) < TimeSpan.FromMilliseconds(200)) continue;
                var job = new Job { ID = Path.GetFileNameWithoutExtension(file), FilePath = file, Since = DateTime.Now };
                ReadKeyValues(file, job.Fields);
                foreach (string old in new[] { ".DON", ".ERR" }) File.Delete(Path.Combine(HotFolder, job.ID + old));
                Rename(job, ".QRJ");
                Queued.Add(job);
                Log(job.ID + ": queued");
            }
        }

        private static void ReadMessages()
        {
            foreach (string file in FilesEndingWith(".ptm"))
            {
                var message = ReadKeyValues(file, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
                string text = Value(message, "Message");
                string id = Path.GetFileNameWithoutExtension(file);
                // An abort for a job request not yet taken waits for the next tick.
                if (text == "ABORT" && File.Exists(Path.Combine(HotFolder, id + ".JRQ"))) continue;
                File.Delete(file);
                Log(Path.GetFileName(file) + ": " + text);
                if (text == "CHANGE_KIOSK_MODE")
                {
                    KioskMode = Value(message, "Value") == "1" ? 1 : 0;
                }
                else if (text == "CHECK_DISCSINBIN")
                {
                    LeftReported = LeftBin;
                    RightReported = RightBin;
                }
                else if (text == "ABORT")
                {
                    Job job = Running != null && Running.ID == id ? Running : Queued.FirstOrDefault(j => j.ID == id);
                    if (job != null) End(job, ".ERR", "Job aborted by " + Value(message, "ClientID"));
                }
            }
        }

        private static int RobotError()
        {
            if (ErrorFile == null || !File.Exists(ErrorFile)) return 0;
            int number;
            return int.TryParse(File.ReadAllText(ErrorFile).Trim(), out number) && number != 0 ? number : 1;
        }

        /// <summary>Starts the next queued job on the free drive, or moves the running one a step on.</summary>
        private static void Advance()
        {
            if (RobotError() != 0 || DateTime.Now - LastStep < TimeSpan.FromMilliseconds(StepDelay)) return;
            if (Running == null && Queued.Count > 0 && DateTime.Now - Queued[0].Since >= TimeSpan.FromMilliseconds(StepDelay))
            {
                Start(Queued[0]);
            }
            else if (Running != null && Running.Steps.Count > 0)
            {
                Running.CurrentStatus = Running.Steps.Dequeue();
                Log(Running.ID + ": " + Running.CurrentStatus);
            }
            else if (Running != null)
            {
                End(Running, ".DON", null);
            }
            LastStep = DateTime.Now;
        }

        private static void Start(Job job)
        {
            Queued.Remove(job);
            int copies;
            if (!int.TryParse(job.Field("Copies"), out copies) || copies < 1) copies = 1;
            bool fromLeft = job.Field("BinID") == "1";
            bool bothBins = KioskMode == 1 && job.Field("BinID") == "0";
            int discs = bothBins ? LeftBin + RightBin : fromLeft ? LeftBin : RightBin;
            string data = job.Field("Data");
            if (data == "" || !Directory.Exists(data))
            {
                End(job, ".ERR", "Data folder not found: " + data);
                return;
            }
            if (discs < copies)
            {
                End(job, ".ERR", "Not enough discs in the input bin");
                return;
            }
            bool print = job.Field("PrintLabel") != "" && File.Exists(job.Field("PrintLabel"));
            for (int i = 0; i < copies; i++)
            {
                if (fromLeft || (bothBins && RightBin == 0)) LeftBin--; else RightBin--;
                job.Steps.Enqueue("Loading disc");
                job.Steps.Enqueue("Recording disc " + (i + 1) + " of " + copies);
                if (job.Field("VerifyDisc").Equals("YES", StringComparison.OrdinalIgnoreCase)) job.Steps.Enqueue("Verifying disc");
                if (print) job.Steps.Enqueue("Printing label");
                job.Steps.Enqueue("Unloading disc");
            }
            job.Steps.Enqueue("The job is complete");
            job.CurrentStatus = job.Steps.Dequeue();
            Running = job;
            WriteStatus();
            Rename(job, ".INP");
            Log(job.ID + ": running, " + job.CurrentStatus + (print ? "" : " (no label to print)"));
        }

        private static void End(Job job, string extension, string error)
        {
            Queued.Remove(job);
            if (Running == job) Running = null;
            string file = Rename(job, extension);
            if (error != null) File.AppendAllText(file, "JobErrorString=" + error + Environment.NewLine);
            Log(job.ID + ": " + Path.GetExtension(file) + (error != null ? " (" + error + ")" : ""));
        }

        private static void WriteStatus()
        {
            int error = RobotError();
            var system = new StringBuilder()
                .AppendLine("[System]")
                .AppendLine("SysErrorNumber=0")
                .AppendLine("SysErrorString=")
                .AppendLine("ServerTickCount=" + Environment.TickCount)
                .AppendLine("[RobotList]")
                .AppendLine("Robot0=" + RobotID)
                .AppendLine("[" + RobotID + "]")
                .AppendLine("StatusFile=" + RobotStatusFile)
                .AppendLine("KioskModeEnabled=" + KioskMode);
            var robot = new StringBuilder()
                .AppendLine("[System]")
                .AppendLine("SystemStatus=" + (error == 0 ? "System OK" : "System Error"))
                .AppendLine("SysErrorNumber=" + error)
                .AppendLine("SysErrorString=" + (error == 0 ? "" : "Robot error " + error))
                .AppendLine("SystemDrives=1")
                .AppendLine("DriveLocation0=Drive0")
                .AppendLine("DriveState0=" + (Running == null ? 0 : 1))
                .AppendLine("DriveJob0=" + (Running == null ? "" : Running.ID))
                .AppendLine("DiscsInLeftBin=" + LeftReported)
                .AppendLine("DiscsInRightBin=" + RightReported)
                .AppendLine("[JobList]");
            if (Running != null)
            {
                robot.AppendLine("Job0=" + Running.ID)
                    .AppendLine("[" + Running.ID + "]")
                    .AppendLine("CurrentStatus=" + Running.CurrentStatus);
            }
            Replace(Path.Combine(StatusFolder, "SystemStatus.txt"), system.ToString());
            Replace(Path.Combine(StatusFolder, RobotStatusFile), robot.ToString());
        }

        /// <summary>Writes beside the file and renames over it, so a reader never sees half a file.</summary>
        private static void Replace(string file, string text)
        {
            string temporary = file + ".new";
            File.WriteAllText(temporary, text);
            if (File.Exists(file)) File.Replace(temporary, file, null);
            else File.Move(temporary, file);
        }
    }
}
