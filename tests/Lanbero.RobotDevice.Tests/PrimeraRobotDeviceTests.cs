/*
 * Tests the device against status files the test writes itself, with no process running:
 * HotFolder.WriteStatus writes Status/SystemStatus.txt and Status/Robot0.txt, and
 * HotFolder.Refresh waits 1.1 s before calling Refresh so the device reads them anew.
 * CommitMediumJob is checked by the lines of the .JRQ file it writes. The job files .JRQ, .INP and
 * .ERR are created and deleted by hand to walk one job through its states.
 */
using System.IO;
using System.Linq;
using Lanbero.RobotDevice.Primera;
using Xunit;

namespace Lanbero.RobotDevice.Tests
{
    public class PrimeraRobotDeviceTests
    {
        /// <summary>
        /// Paths point at a Windows folder that need not exist, since only the written request is
        /// checked; VerifyDisc is always on.
        /// </summary>
        private static MediumJobDTO Medium(string volumeId, int binFrom, int binTo, int binCount)
        {
            return new MediumJobDTO
            {
                VolumeId = volumeId, DataPath = @"C:\Media\" + volumeId, LabelFilePath = @"C:\Media\" + volumeId + @"\TheLabel.jpg",
                VerifyDisc = true, Bin_Where_From = binFrom, Bin_Where_To = binTo, BinCount = binCount
            };
        }

        [Fact]
        public void MediumJobIsWrittenToTheHotFolderAsJobRequest()
        {
            using (var hot = new HotFolder())
            {
                hot.WriteStatus(0, "System OK");
                var device = new PrimeraRobotDevice(hot.Path);

                MediumJobInfoBase job = device.CommitMediumJob(Medium("VOL1", 1, 3, 3));

                // The job's ID is its VolumeId.
                Assert.Equal("VOL1", job.JobID);
                // The whole array is compared, so line order and case count, e.g. VerifyDisc=YES
                // beside CloseDisc=Yes. Input bin 1, output bin 3 of three bins are expected to
                // give BinID=2.
                Assert.Equal(new[]
                {
                    "ClientID=NORRETEC Lanbero Robot Manager", "JobID=VOL1", @"Data=C:\Media\VOL1", @"PrintLabel=C:\Media\VOL1\TheLabel.jpg",
                    "DeleteFiles=NO", "CloseDisc=Yes", "Copies=1", "VolumeName=VOL1", "VerifyDisc=YES", "RejectIfNotBlank=YES", "BinID=2"
                }, File.ReadAllLines(hot.File("VOL1.JRQ")));
            }
        }

        [Fact]
        public void InputBinZeroOnThreeBinsSwitchesToKioskMode()
        {
            using (var hot = new HotFolder())
            {
                hot.WriteStatus(0, "System OK");
                var device = new PrimeraRobotDevice(hot.Path);

                // Input bin 0 of three bins.
                device.CommitMediumJob(Medium("VOL1", 0, 3, 3));

                // Expected: BinID=0 in the request plus a separate Kiosk.ptm file whose Message
                // asks to change the kiosk mode.
                Assert.Contains("BinID=0", File.ReadAllLines(hot.File("VOL1.JRQ")));
                Assert.Contains("Message=CHANGE_KIOSK_MODE", File.ReadAllLines(hot.File("Kiosk.ptm")));
            }
        }

        [Fact]
        public void StatusFilesGiveSystemStatusAndJobState()
        {
            using (var hot = new HotFolder())
            {
                hot.WriteStatus(0, "System OK");
                var device = new PrimeraRobotDevice(hot.Path);
                HotFolder.Refresh(device);
                // "System OK" with no jobs listed reads as IDLE, and a job can be taken.
                Assert.Equal(RobotDeviceSystemStatusCodes.IDLE, device.GetSystemStatus().Status);
                Assert.True(device.CanGetNewJob());

                MediumJobInfoBase job = device.CommitMediumJob(Medium("VOL1", 1, 2, 2));
                // VOL1.JRQ is swapped for VOL1.INP and the status lists VOL1 as "Recording disc".
                File.Delete(hot.File("VOL1.JRQ"));
                File.WriteAllText(hot.File("VOL1.INP"), "");
                hot.WriteStatus(0, "System OK", "VOL1", "Recording disc");
                HotFolder.Refresh(device);

                // "Recording disc" is read as WRITING_ON_RECORDER at 50 percent.
                Assert.Equal(MediumJobStatusCodes.WRITING_ON_RECORDER, job.Status);
                Assert.Equal(50, job.Progress);
                // The one drive is busy with VOL1.
                Assert.False(device.CanGetNewJob());

                // A job the robot has ended moves to [CompletedJobs], where its record is still read.
                hot.WriteStatus(0, "System OK");
                // Appended after WriteStatus rewrote the file without jobs, so VOL1 appears only
                // under [CompletedJobs], with "Job failed".
                File.AppendAllText(hot.File("Status/Robot0.txt"), "[CompletedJobs]\r\nJob0=VOL1\r\n[VOL1]\r\nCurrentStatus=Job failed\r\n");
                File.Delete(hot.File("VOL1.INP"));
                // VOL1.ERR takes the place of VOL1.INP; the job is expected to end as
                // BurnJobFailed with MEDIUM_ERROR.
                File.WriteAllText(hot.File("VOL1.ERR"), "");
                HotFolder.Refresh(device);
                Assert.Equal(MediumJobStatusCodes.BurnJobFailed, job.Status);
                Assert.Equal(MediumJobErrorCodes.MEDIUM_ERROR, job.ErrorCode);
            }
        }

        [Fact]
        public void SystemErrorsStopNewJobs()
        {
            using (var hot = new HotFolder())
            {
                // No WriteStatus here: the Status folder exists but is empty, which gives
                // STATUSFILE_NOT_FOUND.
                var device = new PrimeraRobotDevice(hot.Path);
                HotFolder.Refresh(device);
                Assert.Equal(RobotDeviceSystemErrorCodes.STATUSFILE_NOT_FOUND, device.GetSystemStatus().ErrorCode);

                // SysErrorNumber 7 in SystemStatus.txt is read as Primera_07 and blocks new jobs.
                hot.WriteStatus(7, "System OK");
                HotFolder.Refresh(device);
                Assert.Equal(RobotDeviceSystemErrorCodes.Primera_07, device.GetSystemStatus().ErrorCode);
                Assert.False(device.CanGetNewJob());

                // "Cover open" with error number 0 still gives status ERROR, with
                // ROBOT_PRC_INTERFACE_ERROR as the code.
                hot.WriteStatus(0, "Cover open");
                HotFolder.Refresh(device);
                Assert.Equal(RobotDeviceSystemErrorCodes.ROBOT_PRC_INTERFACE_ERROR, device.GetSystemStatus().ErrorCode);
                Assert.Equal(RobotDeviceSystemStatusCodes.ERROR, device.GetSystemStatus().Status);
            }
        }
    }
}
