/*
 * Runs burn jobs end to end against the PrimeraBurnHost process: each test starts it on a
 * temporary HotFolder, makes a device on that folder, starts status polling and then waits with
 * HotFolder.WaitUntil for the states the process writes back. Jobs are committed as MediumJobDTO
 * values built by Medium, whose data folders lie inside the hot folder. Polling is stopped in
 * finally before the using block disposes the HotFolder, which kills the process and deletes the
 * folder. The step delay handed to StartBurnHost differs per test, and the timeouts differ with
 * it.
 */
using System.Collections.Generic;
using System.IO;
using Lanbero.RobotDevice.Primera;
using Xunit;

namespace Lanbero.RobotDevice.Tests
{
    /// <summary>Burn jobs end to end, with the stand-in for the burning software on the hot folder.</summary>
    public class BurnJobTests
    {
        /// <summary>
        /// The data folder is "media/&lt;volumeId&gt;" under the hot folder; with withData false it
        /// is never created. The label path points into that folder whether or not a file is there,
        /// and every job goes from bin 1 to bin 2 of 2.
        /// </summary>
        private static MediumJobDTO Medium(HotFolder hot, string volumeId, bool withData)
        {
            string data = hot.File("media/" + volumeId);
            if (withData)
            {
                Directory.CreateDirectory(data);
            }
            return new MediumJobDTO { VolumeId = volumeId, DataPath = data, LabelFilePath = Path.Combine(data, "TheLabel.jpg"), Bin_Where_From = 1, Bin_Where_To = 2, BinCount = 2 };
        }

        [Fact]
        public void OrderOfTwoMediaIsBurnedThroughTheFactorysDevice()
        {
            using (var hot = new HotFolder())
            {
                hot.StartBurnHost(1000);
                // As the server starts: no hot folder configured yet, then the default one is set.
                RobotDeviceFactory.Hotfolder = string.Empty;
                IRobotDevice device = RobotDeviceFactory.GetInstance();
                // The hot folder is set before StartPollingStatus, so the first poll already reads
                // this test's folder.
                device.SetHotfolder(hot.Path);
                Assert.Equal("PRIMERA", device.BrandType);
                device.StartPollingStatus();
                try
                {
                    // Polls every 200 ms for up to 15 s until the device reports it can take a
                    // job.
                    HotFolder.WaitUntil(() => device.CanGetNewJob(), 15);
                    var states = new Dictionary<string, List<MediumJobStatusCodes>>();
                    var jobs = new List<MediumJobInfoBase>();
                    foreach (string volumeId in new[] { "ORDER1_1", "ORDER1_2" })
                    {
                        MediumJobInfoBase job = device.CommitMediumJob(Medium(hot, volumeId, true));
                        // A fresh list per volume; the handler is attached only after
                        // CommitMediumJob returns, so changes raised during the commit are not
                        // recorded, which is why the check below asks for at least two states
                        // rather than a full sequence.
                        var seen = states[volumeId] = new List<MediumJobStatusCodes>();
                        // The lambda captures this iteration's own seen list, so each handler adds
                        // only to its own job's states.
                        job.StatusChanged += (sender, e) => seen.Add(e.NewValue);
                        jobs.Add(job);
                    }

                    // Both jobs must reach Success within 40 s; EnumDescriptionTests shows Success
                    // and COMPLETED are the same value.
                    HotFolder.WaitUntil(() => jobs.TrueForAll(j => j.Status == MediumJobStatusCodes.Success), 40);
                    foreach (MediumJobInfoBase job in jobs)
                    {
                        Assert.Equal(100, job.Progress);
                        // The message joins the recorded states, e.g. "LOADING,COMPLETED", so a
                        // failure shows the path each job took.
                        Assert.True(states[job.JobID].Count >= 2, string.Join(",", states[job.JobID]));
                        Assert.Equal(MediumJobStatusCodes.COMPLETED, states[job.JobID][states[job.JobID].Count - 1]);
                    }
                    // After both jobs are done the device must take new jobs again within 10 s.
                    HotFolder.WaitUntil(() => device.CanGetNewJob(), 10);
                }
                finally
                {
                    // Runs even when an assertion fails, so polling has ended before Dispose
                    // deletes the folder.
                    device.StopPollingStatus();
                }
            }
        }

        [Fact]
        public void JobsEndInErrorWhenTheyFailOrAreAborted()
        {
            using (var hot = new HotFolder())
            {
                // Slower steps of 1500 ms leave time to see LOADING and abort before the job ends.
                hot.StartBurnHost(1500);
                // Built directly on the hot folder path, without the factory.
                var device = new PrimeraRobotDevice(hot.Path);
                device.StartPollingStatus();
                try
                {
                    HotFolder.WaitUntil(() => device.CanGetNewJob(), 15);
                    MediumJobDTO aborted = Medium(hot, "ABORTED", true);
                    MediumJobInfoBase abortedJob = device.CommitMediumJob(aborted);
                    // NODATA has no data folder and is expected to fail with an error text.
                    MediumJobInfoBase noData = device.CommitMediumJob(Medium(hot, "NODATA", false));

                    // The >= comparison relies on the order of the status values: the abort is
                    // sent only once the job is at LOADING or a later state.
                    HotFolder.WaitUntil(() => abortedJob.Status >= MediumJobStatusCodes.LOADING, 20);
                    // AbortMediumJob takes the DTO that was committed, not the job info.
                    device.AbortMediumJob(aborted);

                    HotFolder.WaitUntil(() => abortedJob.Status == MediumJobStatusCodes.BurnJobFailed && noData.Status == MediumJobStatusCodes.BurnJobFailed, 30);
                    // The cast 0 is the no-error value; the aborted job must carry some other
                    // code.
                    Assert.NotEqual((MediumJobErrorCodes)0, abortedJob.ErrorCode);
                    Assert.False(string.IsNullOrEmpty(noData.ErrorString));
                }
                finally
                {
                    device.StopPollingStatus();
                }
            }
        }

        [Fact]
        public void RobotErrorIsReportedAndBlocksNewJobs()
        {
            using (var hot = new HotFolder())
            {
                // Short 200 ms steps, since this test waits on status turns and not on a burn.
                hot.StartBurnHost(200);
                var device = new PrimeraRobotDevice(hot.Path);
                device.StartPollingStatus();
                try
                {
                    HotFolder.WaitUntil(() => device.GetSystemStatus().ErrorCode == RobotDeviceSystemErrorCodes.NONE && device.CanGetNewJob(), 15);
                    // The left bin is expected to report 100 discs.
                    Assert.Equal(100, device.GetDiscsInBin(BinNames.BinLeft));

                    // The host was started with --error-file naming robot-error.txt; writing "3"
                    // into it is expected to show up as Primera_03 with status ERROR and no new
                    // jobs.
                    File.WriteAllText(hot.File("robot-error.txt"), "3");
                    HotFolder.WaitUntil(() => device.GetSystemStatus().Status == RobotDeviceSystemStatusCodes.ERROR, 15);
                    Assert.Equal(RobotDeviceSystemErrorCodes.Primera_03, device.GetSystemStatus().ErrorCode);
                    Assert.False(device.CanGetNewJob());

                    // Deleting the file clears the error, and new jobs must be accepted again
                    // within 15 s.
                    File.Delete(hot.File("robot-error.txt"));
                    HotFolder.WaitUntil(() => device.CanGetNewJob(), 15);
                }
                finally
                {
                    device.StopPollingStatus();
                }
            }
        }
    }
}
