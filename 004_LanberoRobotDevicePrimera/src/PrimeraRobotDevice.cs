/*
 * Drives a disc publishing robot entirely through files in a shared hot folder. CommitMediumJob
 * and CommitReadAllMedia write job files, AbortMediumJob writes an abort message, and each
 * committed job is tracked in JobInfoList as a PrimeraJobInfo. A System.Threading.Timer calls
 * RefreshTimerElapsed, which first settles any pending bin check and then calls Refresh. Refresh
 * re-reads the status object, moves each tracked job to a new stage based on which job file exists
 * and what the status file reports, and derives SystemStatus from the status file's presence, age
 * and error number. The status object is built in the constructor, and every other member assumes
 * it exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;

using log4net;

using Lanbero.Library;
using Lanbero.RobotDevice.Primera.Properties;

namespace Lanbero.RobotDevice.Primera
{
    /// <summary>
    /// Handles everything for all Primera CD / DVD publisher device
    /// </summary>
    public class PrimeraRobotDevice : FileBased_RobotDeviceBase, IDataReader
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static ILog Logger = LogManager.GetLogger(typeof(PrimeraRobotDevice));

        /// <summary>
        /// Path to the Primera system status file (relative to the hotfolder)
        /// </summary>
        private const string PrimeraStatusPath = @"Status";

        /// <summary>
        /// Filename of the Primera system status file (relative to the hotfolder)
        /// </summary>
        private const string PrimeraStatusFilename = @"SystemStatus.txt";

        /// <summary>
        /// Seconds to wait after bin check command
        /// </summary>
        private const int WaitForBinCheckInSecs = 30;

        #region Variables
       
        #region private
        /// <summary>
        /// Creates an status object depending on primera SDK
        /// </summary>
        /// <returns>The status object</returns>
        private IPrimeraStatusFileObject _CreatePrimeraStatusObject()
        {
            // Each attempt runs the whole sequence: construct, InitializeFile, ConnectToRobots,
            // Refresh. A failure at any of these steps, not only in the constructor, moves on to
            // the next implementation.
            try
            {
                Logger.Debug("Trying to create a Primera SDK 3.21 or lower version interface to robot device.");
                // Both attempts pass the same names and the base class's StatusFilename; only the
                // implementing class differs, SDK3_1 first and SDK3_25 second.
                IPrimeraStatusFileObject thisPrimeraCdStatus = new SDK3_1.PrimeraSystemStatus("System0", "System", StatusFilename);
                thisPrimeraCdStatus.InitializeFile();
                ((IPrimeraSystemStatus)thisPrimeraCdStatus).ConnectToRobots();
                // The first Refresh runs before the object is returned, so callers get an object
                // that already holds current values.
                thisPrimeraCdStatus.Refresh();
                Logger.Debug("Primera SDK 3.21 or lower version interface created.");

                return thisPrimeraCdStatus;
            }
            catch
            {
                // The exception from the first attempt is not logged; only this debug line records
                // that the fallback is being tried.
                Logger.Debug("Could not create Primera SDK 3.21 or lower version interface. Trying to create SDK 3.25 or higher.");
                try
                {
                    Logger.Debug("Trying to create a Primera SDK 3.25 or higher version interface to robot device.");
                    // The fallback is identical to the first attempt apart from the class, so a
                    // fault that affects both ends in the outer failure below.
                    IPrimeraStatusFileObject thisPrimeraCdStatus = new SDK3_25.PrimeraSystemStatus("System0", "System", StatusFilename);
                    thisPrimeraCdStatus.InitializeFile();
                    ((IPrimeraSystemStatus)thisPrimeraCdStatus).ConnectToRobots();
                    thisPrimeraCdStatus.Refresh();
                    Logger.Debug("Primera SDK 3.25 or higher version interface created.");

                    return thisPrimeraCdStatus;
                }
                catch
                {
                    Logger.Error("Could not create Primera SDK 3.25 version (or higher) interface.");
                    // Both failures are reduced to this one generic exception. The constructor
                    // logs it and rethrows it, so a device is never constructed without a status
                    // object.
                    throw new Exception("No Primera SDK Interface could be created. Program terminated.");
                }
            }
        }

        /// <summary>
        /// Disc count of the left bin before the last bin check command
        /// </summary>
        private int _OldLeftBinValue;

        /// <summary>
        /// Disc count of the right bin before the last bin check command
        /// </summary>
        private int _OldRightBinValue;

        /// <summary>
        /// Time the last left bin check command was sent
        /// </summary>
        private DateTime? _CheckLeftBinCommandTime = null;

        /// <summary>
        /// Time the last right bin check command was sent
        /// </summary>
        private DateTime? _CheckRightBinCommandTime = null;
        #endregion

        #region protected
        /// <summary>
        /// Replaced as a whole object by SetHotfolder. Everything else dereferences it without a
        /// null check, and the timer thread reads it on every tick.
        /// </summary>
        public IPrimeraStatusFileObject PrimeraStatus;

        /// <summary>
        /// system status singleton
        /// </summary>
        protected PrimeraSystemStatus SystemStatus;

        /// <summary>
        /// Timer for refreshing the system status
        /// </summary>
        protected Timer RefreshTimer;
        #endregion
        #endregion


        #region Initialization
        /// <summary>
        /// PrimeraRobotDevice constructor
        /// </summary>
        /// <param name="thisSharedDirectory"></param>
        public PrimeraRobotDevice(string thisSharedDirectory)
            : base(thisSharedDirectory, Path.Combine(thisSharedDirectory, PrimeraStatusPath), PrimeraStatusFilename)
        {
            // The status object is created first because CanGetNewJob, CheckBin, GetDiscsInBin and
            // Refresh all use PrimeraStatus directly.
            try
            {
                PrimeraStatus = _CreatePrimeraStatusObject();
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Failed to create status object - {0}", ex.Message);
                // Rethrown unchanged, so the caller receives the exception raised by
                // _CreatePrimeraStatusObject.
                throw;
            }

            // set system fields
            BrandType = "PRIMERA";
            // Label settings are plain values kept for the rest of the program; nothing shown in
            // this class reads them.
            LabelDpi = 300;
            LabelResolution = 1000;
            LabelFileExtension = ".jpg";
            LabelImageType = "JPEG";

            // fill models and bin lists
            Models = new List<RobotModelDescription>();
            try
            {
                // This call must follow the BrandType assignment, because each model entry copies
                // BrandType into its Brandtype field.
                FillModelList();
            }
            catch (Exception ex)
            {
                // Unlike the status failure above, the whole exception is logged here, stack trace
                // included, before it is rethrown.
                Logger.ErrorFormat("Failed to create model list - {0}", ex);
                throw;
            }

            // create the system status
            SystemStatus = new PrimeraSystemStatus();


            // create a timer for refreshing the system status
            RefreshTimer = new Timer(RefreshTimerElapsed);
        }
        
        /// <summary>
        /// Helper method to load the robot model description lists
        /// </summary>
        private void FillModelList()
        {
            // General
            RobotModelDescription primeraModel = null;
            // Each model below replaces this stream with a fresh one before saving its image, so
            // no image bytes carry over from one model to the next.
            MemoryStream stream = new MemoryStream();

            // first model: Disc Publisher SE
            primeraModel = new RobotModelDescription();
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP-SE";
            primeraModel.Model = "Disc Publisher SE";

            stream = new MemoryStream();
            // The embedded bitmap is encoded as PNG into memory, so the model description carries
            // plain bytes rather than a bitmap object.
            Resources.Primera_DP_SE.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            // Two-bin layout: bin 1 only feeds discs, and bin 2 only receives them and is marked
            // as the current output.
            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Input bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });
            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Output bin",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            // Models is filled in this fixed order, and every later entry is built the same way.
            Models.Add(primeraModel);

            // second model: Disc Publisher Pro
            primeraModel = new RobotModelDescription();
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP-PRO";
            primeraModel.Model = "Disc Publisher PRO";

            stream = new MemoryStream();
            Resources.Primera_DP_Pro.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            // Three-bin layout used by every later model. Bin 1 is input only. Bin 2 can take
            // either role but starts as input. Bin 3 is output only and the default output. These
            // bin numbers are the binFrom and binTo values that ResolvePrimeraBinID translates.
            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Right bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Left bin",
                CanActAsInput = true,
                CanActAsOutput = true,
                IsCurrentRoleOutput = false
            });

            // Bin 3 is the only bin here that is output-only and starts in the output role.
            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 3,
                Description = "Kiosk",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            // Second entry; ResolvePrimeraBinID works from BinCount and does not look at which
            // model is chosen.
            Models.Add(primeraModel);


            // third model: Disc Publisher Xi
            primeraModel = new RobotModelDescription();
            // Same three-bin layout as the previous model; only the name, description and image
            // differ.
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP-Xi";
            primeraModel.Model = "Disc Publisher Xi";

            stream = new MemoryStream();
            Resources.Primera_DP_Xi.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Right bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Left bin",
                CanActAsInput = true,
                CanActAsOutput = true,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 3,
                Description = "Kiosk",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            Models.Add(primeraModel);

            // forth model: Disc Publisher Xi2
            primeraModel = new RobotModelDescription();
            // Same three-bin layout again; only the name and description differ.
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP-Xi2";
            primeraModel.Model = "Disc_Publisher_Xi2";

            stream = new MemoryStream();
            // Uses the same image resource as the model before it.
            Resources.Primera_DP_Xi.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Right bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Left bin",
                CanActAsInput = true,
                CanActAsOutput = true,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 3,
                Description = "Kiosk",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            Models.Add(primeraModel);

            // fifth model: Disc Publisher Pro Xi
            primeraModel = new RobotModelDescription();
            // Same three-bin layout; it also uses the shared image resource of the two models
            // before it.
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP Pro Xi";
            primeraModel.Model = "Disc Publisher Pro Xi";

            stream = new MemoryStream();
            Resources.Primera_DP_Xi.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Right bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Left bin",
                CanActAsInput = true,
                CanActAsOutput = true,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 3,
                Description = "Kiosk",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            Models.Add(primeraModel);

            // model: Disc Publisher XR
            primeraModel = new RobotModelDescription();
            // Same three-bin layout with its own image resource.
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP-XR";
            primeraModel.Model = "Disc Publisher XR";

            stream = new MemoryStream();
            Resources.Primera_DP_XR.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Right bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Left bin",
                CanActAsInput = true,
                CanActAsOutput = true,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 3,
                Description = "Kiosk",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            Models.Add(primeraModel);

            // model: Disc Publisher XRP
            primeraModel = new RobotModelDescription();
            // Same three-bin layout. The bin descriptions here are capitalised differently, and
            // that text is for display only.
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP-XRP";
            primeraModel.Model = "Disc Publisher XRP";

            stream = new MemoryStream();
            Resources.Primera_DP_XRP.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Right Bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Left Bin",
                CanActAsInput = true,
                CanActAsOutput = true,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 3,
                Description = "Kiosk",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            Models.Add(primeraModel);

            // model: Disc Publisher II
            primeraModel = new RobotModelDescription();
            // Same three-bin layout with its own image resource.
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP-II";
            primeraModel.Model = "Disc Publisher II";

            stream = new MemoryStream();
            Resources.Primera_DP_2.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Right bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Left bin",
                CanActAsInput = true,
                CanActAsOutput = true,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 3,
                Description = "Kiosk",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            Models.Add(primeraModel);

            // model: Disc Publisher 4101/4102
            primeraModel = new RobotModelDescription();
            // Same three-bin layout. One entry is named after two model numbers, so both share
            // this description.
            primeraModel.Brandtype = BrandType;
            primeraModel.Description = "Description of DP-4101";
            primeraModel.Model = "Disc Publisher 4101/4102";

            stream = new MemoryStream();
            Resources.Primera_DP4100.Save(stream, ImageFormat.Png);

            primeraModel.Image = stream.ToArray();

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 1,
                Description = "Right Bin",
                CanActAsInput = true,
                CanActAsOutput = false,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 2,
                Description = "Left Bin",
                CanActAsInput = true,
                CanActAsOutput = true,
                IsCurrentRoleOutput = false
            });

            primeraModel.Bins.Add(new RobotBinDescription
            {
                BinNumber = 3,
                Description = "Kiosk",
                CanActAsInput = false,
                CanActAsOutput = true,
                IsCurrentRoleOutput = true
            });

            // Last entry; after this call Models holds nine descriptions.
            Models.Add(primeraModel);
        }
        #endregion


        /// <summary>
        /// timestamp of last refresh. We do not refresh often than every second
        /// </summary>
        private DateTime LastRefresh { get; set; }
        /// <summary>
        /// Time of the last logged timer error. It starts at DateTime.MinValue, so the first
        /// failure is always logged and later ones at most once a minute.
        /// </summary>
        private DateTime LastRefreshTimerExceptionLogging { get; set; }

        /// <summary>
        /// Lock object used to prevent multiple simultaneous refresh calls
        /// </summary>
        private Object RefreshLock = new Object();

        /// <summary>
        /// called from Refresh Timer. Refreshes the Status
        /// </summary>
        /// <param name="obj"></param>
        private void RefreshTimerElapsed(Object obj)
        {
            // check if refresh is already running
            if (Monitor.TryEnter(RefreshLock))
            {
                // Reached only when TryEnter succeeded. A tick that arrives while another is still
                // running returns without doing anything, so slow status reads never stack up
                // timer threads.
                try
                {
                    #region BinsChecked event
                    // A left bin check was requested by CheckBin. Within WaitForBinCheckInSecs of
                    // the command, the event fires as soon as the disc count differs from the
                    // count stored before the command. After the window, it fires with whatever
                    // count is current, even if unchanged. Example: command at 10:00:00 with a
                    // count of 25, and still 25 at 10:00:31: the event fires as (25, 25).
                    if (_CheckLeftBinCommandTime != null)
                    {
                        // check if bins are not checked for last 30sec. if yes then rise checked event
                        if (DateTime.Now.Subtract((DateTime)_CheckLeftBinCommandTime) < TimeSpan.FromSeconds(WaitForBinCheckInSecs))
                        {
                            // bins are waiting for check result so check for changes
                            if (PrimeraStatus.GetDiscsInLeftBin() != _OldLeftBinValue)
                            {
                                // bin changed
                                RaiseBinsChecked(_OldLeftBinValue, PrimeraStatus.GetDiscsInLeftBin());
                                // Clearing the command time ends the check, so the event fires
                                // only once per command.
                                _CheckLeftBinCommandTime = null;
                            }
                        }
                        else
                        {
                            // more then 30 seconds passed, than let's take last value
                            RaiseBinsChecked(_OldLeftBinValue, PrimeraStatus.GetDiscsInLeftBin());
                            // Timeout path: the same clearing applies, so a bin that never changed
                            // still produces exactly one event.
                            _CheckLeftBinCommandTime = null;
                        }
                    }

                    // The right bin is handled exactly like the left bin and independently of it;
                    // both checks can be pending at the same time.
                    if (_CheckRightBinCommandTime != null)
                    {
                        // check if bins are not checked for last 30sec. if yes then rise checked event
                        if (DateTime.Now.Subtract((DateTime)_CheckRightBinCommandTime) < TimeSpan.FromSeconds(WaitForBinCheckInSecs))
                        {
                            // bins are waiting for check result so check for changes
                            if (PrimeraStatus.GetDiscsInRightBin() != _OldRightBinValue)
                            {
                                // bin changed
                                RaiseBinsChecked(_OldRightBinValue, PrimeraStatus.GetDiscsInRightBin());
                                _CheckRightBinCommandTime = null;
                            }
                        }
                        else
                        {
                            // more then 30 seconds passed, than let's take last value
                            RaiseBinsChecked(_OldRightBinValue, PrimeraStatus.GetDiscsInRightBin());
                            // After this, a check that is still pending waits for the next tick.
                            _CheckRightBinCommandTime = null;
                        }
                    }

                    #endregion

                    // Refresh runs under the same lock and limits itself to one real update per
                    // second, so the timer interval can be shorter than that.
                    Refresh();
                }
                catch (Exception ex)
                {
                    // While a cause persists, the same error can repeat on every tick. Logging is
                    // limited to one entry per minute, and errors in between are dropped silently.
                    if (DateTime.Now.Subtract(LastRefreshTimerExceptionLogging).TotalMinutes >= 1)
                    {
                        Logger.ErrorFormat("Error occured while refresh status - {0}", ex.ToString());
                        // The time is updated only when an entry is written, so the one-minute
                        // window runs from the last logged error.
                        LastRefreshTimerExceptionLogging = DateTime.Now;
                    }
                }
                finally
                {
                    // free lock
                    Monitor.Exit(RefreshLock);
                }
            }
        }

        /// <summary>
        /// commit a new medium job.
        /// </summary>
        /// <param name="medium">a reference to the medium</param>
        /// <returns>a reference to the mediumjobinfo object</returns>
        public override MediumJobInfoBase CommitMediumJob(MediumJobDTO medium)
        {
            // get the primera bin id
            int binId = ResolvePrimeraBinID(medium);
            // ResolvePrimeraBinID returns UseBothBinsValue only for a three-bin device with input
            // bin 0. It is not a BinId the job file can take, so it becomes kiosk mode on the
            // device plus BinId 0 in the job file.
            if (binId == UseBothBinsValue)
            {
                // special case with both input bins used -> activate Kiosk mode with pick from both input bins
                PrimeraStatus.SetKioskMode(HotFolderPath);
                // Kiosk mode is set before the job file is written, so the robot is already in
                // that mode when the job appears.
                binId = 0;
            }
            
            // The constructor is called only for its effect of writing the job file into the hot
            // folder; the object itself is not kept.
            new PrimeraMediumJobFile(HotFolderPath, medium, binId);

            PrimeraJobInfo jobStatus = new PrimeraJobInfo();
            // The volume id serves as the job id. AbortMediumJob and the refresh lookups use this
            // same name for the files in the hot folder and for the status object's job lists.
            jobStatus.JobID = medium.VolumeId;
            jobStatus.LastUpdatedAt = DateTime.Now;
            // Tracking starts at the JRQ ending. Later refreshes move the job on by checking which
            // job file exists.
            jobStatus.PrimeraJobFileEnding = PrimeraJobFileEnding.JRQ;
            // Once added, the job is checked on every refresh; nothing in this class removes
            // entries from the list.
            JobInfoList.Add(jobStatus);

            return jobStatus;
        }

        /// <summary>
        /// abort the job that is currently being processed
        /// </summary>
        /// <param name="medium"></param>
        public override void AbortMediumJob(MediumJobDTO medium)
        {
            // The .PTM message file is named after the volume id, the same name the job file used,
            // and that name ties the message to the job. The writer overwrites any earlier file of
            // that name. The job's entry in JobInfoList is not touched here; later refreshes
            // update it from the files they find.
            TextWriter textWriter = new StreamWriter(Path.Combine(HotFolderPath, medium.VolumeId + ".PTM"));
            textWriter.WriteLine("Message=ABORT");
            textWriter.WriteLine(@"ClientID=Administrator");
            // Closing flushes the two lines, so the file on disk holds the complete message.
            textWriter.Close();
        }

        /// <summary>
        /// commits a new 'all media read' job
        /// </summary>
        /// <param name="JobName">unique name of the job</param>
        /// <param name="Bin_Where_From">input bin</param>
        /// <param name="Bin_Where_To">output bin</param>
        /// <param name="BinCount">count of bins of the device</param>
        /// <param name="Path_Where_To">where shall the generated label of every medium be stored?</param>
        /// <returns>reference to a PrimeraJobInfo object</returns>
        public override MediumJobInfoBase CommitReadAllMedia(string JobName, int Bin_Where_From, int Bin_Where_To, int BinCount, string Path_Where_To)
        {
            // The bins are resolved by the same rules as burn jobs, and the result goes straight
            // to the job file constructor together with the label path.
            new PrimeraReadAllMediaJobFile(HotFolderPath, JobName, ResolvePrimeraBinID(Bin_Where_From, Bin_Where_To, BinCount), Path_Where_To);

            PrimeraJobInfo jobStatus = new PrimeraJobInfo();
            // JobName names the job file and is the id used for tracking, so it must not clash
            // with another job's name or volume id.
            jobStatus.JobID = JobName;
            jobStatus.LastUpdatedAt = DateTime.Now;
            jobStatus.PrimeraJobFileEnding = PrimeraJobFileEnding.JRQ;
            JobInfoList.Add(jobStatus);

            // The caller gets the same object that stays in JobInfoList, so later refreshes update
            // what the caller holds.
            return jobStatus;
        }

        public override RobotDeviceSystemStatusBase GetSystemStatus()
        {
            // Returns the same object on every call. AnalyseSystemStatus updates its fields in
            // place on each refresh, so callers see new values without calling again.
            if (SystemStatus != null)
            {
                return SystemStatus;
            }
            return null;
        }

        /// <summary>
        /// refreshes status object. Updates all status values
        /// </summary>
        public override void Refresh()
        {
            // Calls within one second of the last successful refresh return at once. LastRefresh
            // is set only on success, so the call after a failure retries immediately.
            if (DateTime.Now.Subtract(LastRefresh).TotalSeconds < 1)
            {
                return;
            }

            try
            {
                // refresh device status
                PrimeraStatus.InitializeFile();
                // InitializeFile runs before Refresh on every cycle, the same order used when the
                // object was created.
                PrimeraStatus.Refresh();

                // compares current jobman joblist with AbstractClassJobInfos for the active and completed jobs of Primera robot device subdirectory Job (and  subdirecory Status)
                CompareJobInfoListElements();

                // analyzes the system status from the subdirecory Status Member (SystemStatus.txt); derives the error code and status from the Primera specific error and status
                AnalyseSystemStatus();

                // update timestamp for last refresh
                LastRefresh = DateTime.Now;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. The job list and SystemStatus keep whatever
                // values the steps before the failure set.
                Logger.Error("PrimeraRobotDevice.Refresh() failed.", ex);
            }
        }


        /// <summary>
        /// Returns true if robot device can receive a new medium job (device has no error and needed robot bins are ready)
        /// </summary>
        /// <returns>receive request yes/no</returns>
        public override Boolean CanGetNewJob()
        {
            // check status
            if (SystemStatus.Status == RobotDeviceSystemStatusCodes.ERROR)
            {
                // An error found by the last AnalyseSystemStatus blocks new jobs, whatever the
                // status object would report.
                return false;
            }

            // Otherwise the status object decides through IPrimeraSystemStatus, which includes
            // whether the needed bins are ready.
            return ((IPrimeraSystemStatus)PrimeraStatus).CanGetNewJob();
        }

        /// <summary>
        /// start polling job status
        /// </summary>
        public override void StartPollingStatus()
        {
            // A due time of 0 fires the first tick at once, then every RefreshTimer_Interval
            // milliseconds.
            RefreshTimer.Change(0, RefreshTimer_Interval);
        }

        /// <summary>
        /// stop polling job status
        /// </summary>
        public override void StopPollingStatus()
        {
            // A due time of -1 is Timeout.Infinite and stops further ticks, so the period value is
            // ignored. A tick that is already running still finishes.
            RefreshTimer.Change(-1, 1000);
        }

        /// <summary>
        /// flag for the ui application to check whether the device needs hotfolder (yes) or a network host & port (no). 
        /// </summary>
        public override Boolean NeedsHotfolder
        {
            // Always true: the device is reached only through the hot folder.
            get { return true; }
        }

        /// <summary>
        /// sets a new device hot folder
        /// </summary>
        /// <param name="newHotFolder"></param>
        public override void SetHotfolder(String newHotFolder)
        {
            // set a new status path
            HotFolderPath = newHotFolder;
            StatusFilePath = Path.Combine(newHotFolder, PrimeraStatusPath);
            StatusFilename = Path.Combine(StatusFilePath, PrimeraStatusFilename);
            // The new status object is built by the same fallback sequence. If both attempts fail,
            // the exception reaches the caller after StatusFilePath has already been changed.
            PrimeraStatus = _CreatePrimeraStatusObject();
        }

        /// <summary>
        /// flag for the ui application to check whether the device needs a network host. 
        /// </summary>
        public override Boolean NeedsHost
        {
            // Always false: no network host is used, which is why SetHost and SetPortOnHost do
            // nothing.
            get { return false; }
        }

        /// <summary>
        /// sets a new network host
        /// </summary>
        /// <param name="host"></param>
        public override void SetHost(String host)
        {
        }

        /// <summary>
        /// sets a new port
        /// </summary>
        /// <param name="port"></param>
        public override void SetPortOnHost(String port)
        {
        }

        /// <summary>
        /// Event to make media bans checked status accessible
        /// </summary>
        public event EventHandler<NewOldValueEventArgs<int>> BinsChecked;

        /// <summary>
        /// Raises a event to make media bans checked status accessible
        /// </summary>
        protected void RaiseBinsChecked(int oldValue, int newValue)
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // null check and the call cannot cause a null call.
            var handler = BinsChecked;
            if (handler != null)
            {
                // Handlers usually run on the timer thread while the refresh lock is held. The
                // arguments carry only the two counts, not which bin they belong to.
                handler(this, new NewOldValueEventArgs<int>(oldValue, newValue));
            }
        }

        /// <summary>
        /// checks the bin specified in parameter
        /// </summary>
        /// <param name="binName">enum type for selecting check bin</param>
        public void CheckBin(BinNames binName)
        {
            // store old count of medias to not falsely assign checked event
            _OldLeftBinValue = PrimeraStatus.GetDiscsInLeftBin();
            // Both counts are stored whichever bin is named, so a check on one bin also resets the
            // baseline used for the other.
            _OldRightBinValue = PrimeraStatus.GetDiscsInRightBin();

            // Any name other than left or right records no command time. The check command is
            // still sent, but no BinsChecked event will follow from it.
            switch (binName)
            {
                case BinNames.BinLeft:
                    // store check bins command sending time
                    _CheckLeftBinCommandTime = DateTime.Now;
                    break;
                case BinNames.BinRight:
                    // store check bins command sending time
                    _CheckRightBinCommandTime = DateTime.Now;
                    break;
            }

            // check the bin
            PrimeraStatus.CheckBins(HotFolderPath);
        }

        /// <summary>
        /// gets discs stored in the specified bin
        /// </summary>
        /// <param name="binName">enum type for selecting bin</param>
        /// <returns>number of discs</returns>
        public int? GetDiscsInBin(BinNames binName)
        {
            // Returns the count the status object holds now, without forcing a refresh. Unknown
            // names give null rather than a count.
            switch (binName)
            {
                case BinNames.BinLeft:
                    return PrimeraStatus.GetDiscsInLeftBin();
                case BinNames.BinRight:
                    return PrimeraStatus.GetDiscsInRightBin();
                default:
                    return null;
            }
        }

        #region Helpers
        /// <summary>
        ///  gets the involved Primera job file ending.
        ///If a file named ThisJobname.<File-ending> exists the function returns the corresponding file-ending(s). 
        ///Its possible that file enedings (*.INP and *.QRJ), (*.INP and .ERR) exist at the same time the exist naturally. 
        ///So here is the order making the function not bothered which of the three file-endings are given at maximum:
        ///1. .QRJ
        ///2. .ERR 
        ///3. .INP
        ///4. .DON
        ///5. .JRQ
        /// </summary>
        /// <param name="thisJobname">jobname</param>
        /// <returns>
        /// returns string with the involved Primera job file ending
        /// </returns>
        private PrimeraJobFileEnding GetPrimeraJobFileEnding(string thisJobname)
        {
            // Endings are tested in a fixed priority order, so when two job files exist at once
            // the more significant one wins. Example: JOB1.INP and JOB1.ERR both exist, so ERR is
            // returned.
            if (File.Exists(HotFolderPath + @"\" + thisJobname + ".QRJ"))
            {
                return PrimeraJobFileEnding.QRJ;
            }
            if (File.Exists(HotFolderPath + @"\" + thisJobname + ".ERR"))
            {
                return PrimeraJobFileEnding.ERR;
            }
            if (File.Exists(HotFolderPath + @"\" + thisJobname + ".INP"))
            {
                return PrimeraJobFileEnding.INP;
            }
            if (File.Exists(HotFolderPath + @"\" + thisJobname + ".DON"))
            {
                return PrimeraJobFileEnding.DON;
            }

            // A job with none of the four files is reported as JRQ, the same ending set when the
            // job was committed.
            return PrimeraJobFileEnding.JRQ;

        }

        /// <summary>
        /// compares the jobs of the  active jobs memberlist with the jobs stored in Job subdirectory and jobs stored in Statussubdirectory
        /// If status file defines different values as the status plugin status should be updated according to values of status file
        /// </summary>
        private void CompareJobInfoListElements()
        {
            // Cast requires every entry to be a PrimeraJobInfo, or the loop throws into Refresh.
            // Null entries pass the cast and are skipped below.
            foreach (PrimeraJobInfo JobInfoListElement in JobInfoList.Cast<PrimeraJobInfo>())
            {
                if (JobInfoListElement != null)
                {
                    // A failure for one job is swallowed, so the remaining jobs in the list are
                    // still analysed.
                    try
                    {
                        // The job is looked up by JobID first among the status object's active
                        // jobs, then among its completed jobs.
                        PrimeraJobInfo ActiveJobsElement = PrimeraStatus.GetActiveJobByID(JobInfoListElement.JobID);
                        if(ActiveJobsElement == null)
                        {
                            ActiveJobsElement = PrimeraStatus.GetCompletedJobByID(JobInfoListElement.JobID);
                        }

                        if (ActiveJobsElement == null)
                        {
                            AnalyseJobStatus(JobInfoListElement, null);
                        }

                        if (JobInfoListElement != ActiveJobsElement)
                        {
                            AnalyseJobStatus(JobInfoListElement, ActiveJobsElement);
                        }

                        // The job is stamped after analysis unless it is in the INP stage without
                        // status text, so the ROBOT_ERROR timeout can elapse.
                        if (JobInfoListElement.PrimeraJobFileEnding != PrimeraJobFileEnding.INP || (ActiveJobsElement != null && ActiveJobsElement.CurrentStatus != null))
                        {
                            JobInfoListElement.LastUpdatedAt = DateTime.Now;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// analyses the job status. - According To  memberlist job and status file-job
        /// if status file defines different values as the status plugin status should be updated according to values of status file
        /// </summary>
        private void AnalyseJobStatus(PrimeraJobInfo abstractClassJobInfo, PrimeraJobInfo statusFileJobInfo)
        {
            String Status;
            MediumJobStatusCodes JobStatus;

            // The stored status is the starting value, and UNDEFINED is used when it is zero or
            // below. Each check that follows may overwrite it.
            if (abstractClassJobInfo.Status > 0)
            {
                JobStatus = abstractClassJobInfo.Status;
            }
            else
            {
                JobStatus = MediumJobStatusCodes.UNDEFINED;
            }

            // The job file found on disk decides which branch applies. Only the INP and ERR
            // branches use the status file's record.
            abstractClassJobInfo.PrimeraJobFileEnding = GetPrimeraJobFileEnding(abstractClassJobInfo.JobID);

            // JRQ also covers the case where no job file is found, so a job whose files are gone
            // shows as waiting in queue.
            if (abstractClassJobInfo.PrimeraJobFileEnding == PrimeraJobFileEnding.JRQ)
            {
                JobStatus = MediumJobStatusCodes.WAITING_IN_QUEUE;
                // Progress is a fixed percentage per stage: 10 queued, 20 for QRJ, 30 to 90 for
                // the INP stages, 100 complete.
                abstractClassJobInfo.Progress = 10;
            }

            if (abstractClassJobInfo.PrimeraJobFileEnding == PrimeraJobFileEnding.DON)
            {
                JobStatus = MediumJobStatusCodes.COMPLETED;
                // A DON file alone marks the job complete; the status file's record is not
                // consulted.
                abstractClassJobInfo.Progress = 100;
            }

            if (abstractClassJobInfo.PrimeraJobFileEnding == PrimeraJobFileEnding.QRJ)
            {
                JobStatus = MediumJobStatusCodes.JOB_COMMITTED_TO_PRIMERA_PLUGIN;
                // QRJ comes first in the priority order, so this stage wins over INP when both
                // files exist.
                abstractClassJobInfo.Progress = 20;
            }

            // INP means the robot is working on the job. The stage comes from keywords in the
            // CurrentStatus text of the status file's record.
            if (abstractClassJobInfo.PrimeraJobFileEnding == PrimeraJobFileEnding.INP)
            {
                // job is processing
                if (statusFileJobInfo != null)
                {
                    // A stored status strictly between WAITING_IN_QUEUE and WAITING_FOR_BINCHECK
                    // is first raised to WAITING_FOR_BINCHECK, and the keyword checks below can
                    // override it. This depends on the numeric order of MediumJobStatusCodes.
                    if (abstractClassJobInfo.Status < MediumJobStatusCodes.WAITING_FOR_BINCHECK && abstractClassJobInfo.Status > MediumJobStatusCodes.WAITING_IN_QUEUE)
                    {
                        JobStatus = MediumJobStatusCodes.WAITING_FOR_BINCHECK;
                    }

                    if (statusFileJobInfo.CurrentStatus != null)
                    {
                        // The text is upper-cased so the keyword tests ignore case. The checks run
                        // in order and several can match one text; the last match wins. Example:
                        // "Unloading, the job is complete" ends as COMPLETED with progress 100.
                        Status = statusFileJobInfo.CurrentStatus.ToUpper();
                        // Each check is skipped when the stored status already equals its target,
                        // and in that case Progress is left unchanged as well.
                        if (Status.Contains("WAITING FOR RECORDER") && abstractClassJobInfo.Status != MediumJobStatusCodes.WAITINGFOR_COPYRECORDER)
                        {
                            // wait for primera robot
                            JobStatus = MediumJobStatusCodes.WAITINGFOR_COPYRECORDER;
                            abstractClassJobInfo.Progress = 30;
                        }

                        // UNLOADING contains LOADING, so it is excluded here and handled by its
                        // own check further down.
                        if ((Status.Contains("LOADING") && !Status.Contains("UNLOADING")) && abstractClassJobInfo.Status != MediumJobStatusCodes.LOADING)
                        {
                            JobStatus = MediumJobStatusCodes.LOADING;
                            abstractClassJobInfo.Progress = 40;
                        }

                        if (Status.Contains("RECORDING") && abstractClassJobInfo.Status != MediumJobStatusCodes.WRITING_ON_RECORDER)
                        {
                            JobStatus = MediumJobStatusCodes.WRITING_ON_RECORDER;
                            abstractClassJobInfo.Progress = 50;
                        }

                        if (Status.Contains("VERIFYING") && abstractClassJobInfo.Status != MediumJobStatusCodes.VERIFYING_ON_RECORDER)
                        {
                            JobStatus = MediumJobStatusCodes.VERIFYING_ON_RECORDER;
                            abstractClassJobInfo.Progress = 60;
                        }

                        // Waiting for the printer sets WAITINGFOR_COPYRECORDER, and it differs
                        // from the recorder wait only by progress 70 instead of 30.
                        if (Status.Contains("WAITING FOR PRINTER") && abstractClassJobInfo.Status != MediumJobStatusCodes.WAITINGFOR_COPYRECORDER)
                        {
                            // wait for primera robot
                            JobStatus = MediumJobStatusCodes.WAITINGFOR_COPYRECORDER;
                            abstractClassJobInfo.Progress = 70;
                        }

                        if (Status.Contains("PRINTING") && abstractClassJobInfo.Status != MediumJobStatusCodes.PRINTING_ON_TRAY)
                        {
                            JobStatus = MediumJobStatusCodes.PRINTING_ON_TRAY;
                            abstractClassJobInfo.Progress = 80;
                        }

                        if (Status.Contains("UNLOADING") && abstractClassJobInfo.Status != MediumJobStatusCodes.UNLOADING)
                        {
                            JobStatus = MediumJobStatusCodes.UNLOADING;
                            abstractClassJobInfo.Progress = 90;
                        }

                        if (Status.Contains("THE JOB IS COMPLETE") && abstractClassJobInfo.Status != MediumJobStatusCodes.COMPLETED)
                        {
                            JobStatus = MediumJobStatusCodes.COMPLETED;
                            abstractClassJobInfo.Progress = 100;
                        }
                    }
                    else
                    {
                        // When there is no CurrentStatus text, the job is marked ROBOT_ERROR once
                        // LastUpdatedAt is at least 60 seconds old.
                        if (DateTime.Now - abstractClassJobInfo.LastUpdatedAt >= TimeSpan.FromSeconds(60))
                        {
                            abstractClassJobInfo.ErrorCode = MediumJobErrorCodes.ROBOT_ERROR;
                            JobStatus = MediumJobStatusCodes.ERROR;
                        }
                    }
                }
                else
                {
                    // Same timeout rule when no record was found for an INP job.
                    if (DateTime.Now - abstractClassJobInfo.LastUpdatedAt >= TimeSpan.FromSeconds(60))
                    {
                        abstractClassJobInfo.ErrorCode = MediumJobErrorCodes.ROBOT_ERROR;
                        JobStatus = MediumJobStatusCodes.ERROR;
                    }
                }
            }

            // ERR is checked last, so it sets ERROR over anything above. With a record, the
            // robot's own progress is kept and the error is a medium error; without a record, the
            // job is reported as not found.
            if (abstractClassJobInfo.PrimeraJobFileEnding == PrimeraJobFileEnding.ERR)
            {
                if (statusFileJobInfo != null)
                {
                    abstractClassJobInfo.Progress = statusFileJobInfo.Progress;
                    abstractClassJobInfo.ErrorCode = MediumJobErrorCodes.MEDIUM_ERROR;
                }
                else
                {
                    abstractClassJobInfo.ErrorCode = MediumJobErrorCodes.MEDIUM_JOB_NOT_FOUND;
                }
                JobStatus = MediumJobStatusCodes.ERROR;
            }

            // Progress and ErrorCode may have changed above even when Status stays the same.
            if (abstractClassJobInfo.Status != JobStatus)
            {
                abstractClassJobInfo.Status = JobStatus;
            }
        }

        /// <summary>
        /// analyses the system status. - According To status file Status/SystemStatus.txt and derived system status error code and plugin status
        /// if status file defines different values as the status plugin status should be updated according to values of status file
        /// </summary>
        private void AnalyseSystemStatus()
        {
            // determine whether the SystemStatus.txt exists
            if (!File.Exists(Path.Combine(StatusFilePath, PrimeraStatusFilename)))
            {
                // The checks go from the most basic to the most specific. The first one that fails
                // sets ERROR and returns, so exactly one error code is reported.
                SystemStatus.ErrorCode = RobotDeviceSystemErrorCodes.STATUSFILE_NOT_FOUND;
                SystemStatus.Status = RobotDeviceSystemStatusCodes.ERROR;
                return;
            }

            // if exist whether SystemStatus.txt lstmodification time more as n minutes away
            var lstmodification = File.GetLastWriteTime(Path.Combine(StatusFilePath, PrimeraStatusFilename));
            // A status file not rewritten for more than a minute is taken to mean its writer
            // application has stopped. Example: last written at 10:00:00 and checked at 10:01:05
            // gives PRC_APPLICATION_NOT_RUNNING. Both times are local times.
            var timeSpanSinceModification = DateTime.Now - lstmodification;
            if (timeSpanSinceModification > TimeSpan.FromMinutes(1))
            {
                // the PRC+Application seems to run stopped
                // please (re)start the PRC+Application
                SystemStatus.ErrorCode = RobotDeviceSystemErrorCodes.PRC_APPLICATION_NOT_RUNNING;
                SystemStatus.Status = RobotDeviceSystemStatusCodes.ERROR;
                return;
            }

            // decides according to error code if readable in SystemStatus.txt
            int i = PrimeraStatus.GetActualSystemErrorNumber();

            // The values -2 and 0 both pass on to the next check; all other values are errors.
            // Values 1 to 42 map onto the enum by adding 10000, so 7 becomes the code with value
            // 10007. Anything else, negative values included, becomes UNKNOWN.
            if ( i != -2 && i != 0)
            {
                if (i > 0 && i <= 42)
                {
                    // error was defined according to Primera_SystemError.txt Class
                    SystemStatus.ErrorCode = (RobotDeviceSystemErrorCodes)(i + 10000);
                }
                else
                {
                    // error was undefined
                    SystemStatus.ErrorCode = RobotDeviceSystemErrorCodes.UNKNOWN;
                }

                SystemStatus.Status = RobotDeviceSystemStatusCodes.ERROR;
                return;
            }

            // Any non-null result from GetActualSystemStatus counts as an interface error; only
            // null counts as healthy.
            if (((IPrimeraSystemStatus)PrimeraStatus).GetActualSystemStatus() != null)
            {
                SystemStatus.ErrorCode = RobotDeviceSystemErrorCodes.ROBOT_PRC_INTERFACE_ERROR;
                SystemStatus.Status = RobotDeviceSystemStatusCodes.ERROR;
                return;
            }

            // All checks passed. The status goes back to IDLE, which also clears an error reported
            // by an earlier refresh.
            SystemStatus.ErrorCode = RobotDeviceSystemErrorCodes.NONE;
            SystemStatus.Status = RobotDeviceSystemStatusCodes.IDLE;
        }



        /// <summary>
        /// Sentinel returned by ResolvePrimeraBinID for the kiosk case. int.MaxValue keeps it apart
        /// from the real BinIds 0 to 2. CommitMediumJob replaces it with kiosk mode and BinId 0
        /// before any job file is written.
        /// </summary>
        private static int UseBothBinsValue = int.MaxValue;

        /// <summary>
        /// Tries to resolve the right bin id for the given medium job
        /// </summary>
        /// <param name="medium"></param>
        /// <returns></returns>
        public int ResolvePrimeraBinID(MediumJobDTO medium)
        {
            // The medium's own Bin_Where_From, Bin_Where_To and BinCount decide the result.
            return ResolvePrimeraBinID(medium.Bin_Where_From, medium.Bin_Where_To, medium.BinCount);
        }

        /// <summary>
        /// Tries to resolve the right bin id for the given bins
        /// </summary>
        /// <param name="binFrom"></param>
        /// <param name="binTo"></param>
        /// <param name="BinCount"></param>
        /// <returns></returns>
        public int ResolvePrimeraBinID(int binFrom, int binTo, int BinCount)
        {
            // BinCount selects the rule set. Only a count of 3 looks at the requested bins. A
            // count of 2 always gives BinId 2, and 0 or any other count gives 0. Examples with
            // BinCount 3: from 1 to 3 gives 2, from 2 to 3 gives 1, from 0 gives UseBothBinsValue.
            Logger.DebugFormat("Resolving BinId for Primera command file...");
            // count of bins configured for this device (all models are added to the same robot and therefore share the same bins)
            if (BinCount == 0)
            {
                // The robot name is fetched only for this log message.
                Logger.ErrorFormat("No Bin infos found in database for Model '{0}'  -> using default BinId 0 in command file.", ((IPrimeraSystemStatus)PrimeraStatus).ResolvePrimeraRobotName());
                return 0;
            }
            else if (BinCount == 3)
            {
                Logger.DebugFormat("Device has 3 Bins");
                switch (binFrom)
                {
                    case 0:
                        // kiosk-mode -> Use both bins and do not care about target bin and use Kiosk output
                        Logger.DebugFormat("Kiosk mode is enabled. Alle Input bin are loaded with media of same size -> using BinId #0 in command file (from both bins to Kiosk)");
                        // With input bin 0 the requested output bin is not read at all.
                        return UseBothBinsValue;

                    case 1:
                        // first bin requested
                        switch (binTo)
                        {
                            case 2:
                                Logger.DebugFormat("Requested output bin is #2 -> using BinId #0 in command file (from right to left bin)");
                                // From bin 1 to bin 2 gives BinId 0, the same value used as the
                                // default.
                                return 0;

                            case 3:
                                // Kiosk
                                Logger.DebugFormat("Requested output bin is #3 -> using BinId #2 in command file (from right bin to Kiosk)");
                                // From bin 1 to bin 3 is the only combination that gives BinId 2
                                // on a three-bin device.
                                return 2;

                            default:
                                Logger.DebugFormat("Requested output bin #{0} is not valid (valid values are #2 or #3) -> using BinId #0 (default) in command file.", binTo);
                                // An invalid output bin falls back to 0 rather than failing, so
                                // the job is still written.
                                return 0;
                        }
                    case 2:
                        // second bin requested
                        switch (binTo)
                        {
                            case 1:
                                // right bin
                                Logger.DebugFormat("Requested output bin is #1 -> Using BinId #1 in command file (from left to right bin, not supported)");
                                // From bin 2, output bin 1 and output bin 3 both give BinId 1.
                                return 1;

                            case 3:
                                // Kiosk
                                Logger.DebugFormat("Requested output bin is #3 -> Using BinId #1 in command file (from left bin to Kiosk)");
                                return 1;

                            default:
                                Logger.DebugFormat("Requested output bin #{0} is not valid (valid values are #1 or #3) -> using BinId #0 (default) in command file.", binTo);
                                // An invalid output bin falls back to 0, the same as for bin 1.
                                return 0;
                        }

                    default:
                        Logger.DebugFormat("Requested input bin #{0} is not valid (valid values are #1 or #2) -> using BinId #0 (default) in command file.", binFrom);
                        // Input bins above 2 or below 0 fall back to 0.
                        return 0;
                }
            }
            else if (BinCount == 2)
            {
                Logger.DebugFormat("Device has 2 Bins");
                Logger.DebugFormat("Using BinId 2 in command file (right to Kiosk)");
                // On two-bin devices the requested bins are ignored.
                return 2;
            }

            Logger.DebugFormat("Device has {0} Bins.", BinCount);
            Logger.DebugFormat("Using BinId 0 (default) in command file (right to left)");
            // Any other BinCount, negative values included, ends here with BinId 0.
            return 0;
        }

        #endregion
    }
}
