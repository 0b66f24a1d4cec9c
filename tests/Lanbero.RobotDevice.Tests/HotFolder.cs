using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// Mono 6.8 can crash the test host when test classes JIT and run side by side (seen once in CI,
// in mono_metadata_decode_row); the tests of this assembly run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lanbero.RobotDevice.Tests
{
    /// <summary>A temporary hot folder with the status files that the burning software keeps.</summary>
    public sealed class HotFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hot" + Guid.NewGuid().ToString("N"));

        public HotFolder()
        {
            Directory.CreateDirectory(System.IO.Path.Combine(Path, "Status"));
        }

        public string File(string name)
        {
            return System.IO.Path.Combine(Path, name);
        }

        public void WriteStatus(int sysErrorNumber, string robotStatus, params string[] jobsAndStates)
        {
            System.IO.File.WriteAllText(File("Status/SystemStatus.txt"), string.Format(
                "[System]\r\nSysErrorNumber={0}\r\n[RobotList]\r\nRobot0=PTRobot1\r\n[PTRobot1]\r\nStatusFile=Robot0.txt\r\n", sysErrorNumber));
            string jobs = "", records = "";
            for (int i = 0; i < jobsAndStates.Length; i += 2)
            {
                jobs += string.Format("Job{0}={1}\r\n", i / 2, jobsAndStates[i]);
                records += string.Format("[{0}]\r\nCurrentStatus={1}\r\n", jobsAndStates[i], jobsAndStates[i + 1]);
            }
            System.IO.File.WriteAllText(File("Status/Robot0.txt"), "[System]\r\nSystemStatus=" + robotStatus +
                "\r\nSysErrorNumber=0\r\nSystemDrives=1\r\nDriveLocation0=Drive0\r\nDriveState0=0\r\nDiscsInLeftBin=50\r\nDiscsInRightBin=0\r\n[JobList]\r\n" + jobs + records);
        }

        private Process _BurnHost;

        /// <summary>Starts the stand-in for the burning software on this hot folder.</summary>
        public void StartBurnHost(int stepDelayMs)
        {
            string exe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrimeraBurnHost.exe");
            string arguments = string.Format("\"{0}\" --step-delay {1} --error-file \"{2}\"", Path, stepDelayMs, File("robot-error.txt"));
            bool mono = Type.GetType("Mono.Runtime") != null;
            _BurnHost = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments) { UseShellExecute = false });
        }

        public static void WaitUntil(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(200);
            }
        }

        /// <summary>The device refreshes at most once a second.</summary>
        public static void Refresh(IRobotDevice device)
        {
            Thread.Sleep(1100);
            device.Refresh();
        }

        public void Dispose()
        {
            if (_BurnHost != null && !_BurnHost.HasExited)
            {
                _BurnHost.Kill();
                _BurnHost.WaitForExit();
            }
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
