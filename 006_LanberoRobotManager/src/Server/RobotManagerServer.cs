/*
 * Runs the Robot Manager server as one static object that builds its services, starts them in a
 * fixed order and stops them again. The static constructor resolves the install directory, checks
 * that required assemblies load, builds the Entity Framework connection string, and creates the
 * shared database context, the client, device and order managers, the HTTP data service host and
 * the DICOM receiver. StartUp then waits for the database, checks its schema version, seeds
 * missing settings and default rows, checks the license, connects the robot device, initializes
 * the managers, opens the data service and finally starts DICOM listening. Shutdown stops these in
 * turn and runs the host's ShutdownAction. Every step reports through State, which may only move
 * forward in ServerState order, and CurrentStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Services;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using System.Windows.Threading;
using Lanbero.RobotDevice;
using Lanbero.RobotManager.DataSources.DicomReceiver;
using Lanbero.RobotManager.Server.DataService;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Licensing;
using Lanbero.RobotManager.Server.Manager;
using log4net;

namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Holds all server-wide services in static properties, so any code in the process reaches the
    /// same database context, managers and device through this class.
    /// </summary>
    public static class RobotManagerServer
    {
        #region private fields

        /// <summary>
        /// One log4net logger shared by every static method here; each startup step, retry and
        /// failure is written through it.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RobotManagerServer));
        /// <summary>
        /// StartUp compares the database's version row against this value, accepting either "3.2"
        /// or "3.2.0".
        /// </summary>
        private static string RequiredDatabaseVersion = "3.2";

        #endregion private fields

        #region construction

        /// <summary>
        ///     Performs static constructor tasks.
        /// </summary>
        static RobotManagerServer()
        {
            try
            {
                // Dispatcher.CurrentDispatcher returns the dispatcher of whichever thread first
                // touches this class, creating one if that thread has none, so the first access
                // should come from the UI thread.
                UIDispatcher = Dispatcher.CurrentDispatcher;
                LoggingManager = new LoggingManager();

                Logger.InfoFormat("");

                // Only Major, Minor and Build are logged; the Revision part of the assembly
                // version is left out of the banner.
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                Logger.InfoFormat("-------------------------------------------------------------------");
                Logger.InfoFormat("   Starting up Robot Manager 3 version {0}.{1} build {2}", version.Major,
                                  version.Minor, version.Build);
                Logger.InfoFormat("-------------------------------------------------------------------");

                Logger.InfoFormat("");

                // MainDir has to be set before BuildEntityConnectionString runs, because the SQL
                // Server Compact branch writes its schema file into this directory, and the label
                // paths further down are built from it too.
                MainDir = GetMainDirFromRegistry();
                // Loading each dependency up front turns a missing or wrong-format DLL into one
                // clear exception during type initialization, before any database or network work
                // begins.
                LoadDLLDependencies();

                // PDFsharp takes the Windows fonts under Windows and its own fail-safe fonts where it finds none.
                PdfSharp.Fonts.GlobalFontSettings.UseWindowsFontsUnderWindows = true;
                // These are process-wide PDFsharp settings, so they must be in place before any
                // code renders a PDF.
                PdfSharp.Fonts.GlobalFontSettings.FallbackFontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();

                // create database - this will start up sqlserver
                EntityConnectionString = BuildEntityConnectionString().ConnectionString;
                // This single context is shared by the managers, the startup checks and the robot
                // device module; code that reads a fresh state instead opens its own context from
                // EntityConnectionString, as GetOrderState does.
                Database = new RobotManagerEntities(EntityConnectionString);
                Logger.DebugFormat("Connection to database created.");
                // create ClientManager
                ClientManager = new ClientManager(Database);
                Logger.DebugFormat("ClientManager created.");
                // create DeviceManager
                DeviceManager = new DeviceManager(Database);
                Logger.DebugFormat("DeviceManager created.");
                // create OrderManager
                OrderManager = new OrderManager(Database, ClientManager);
                Logger.DebugFormat("OrderManager created.");

                // create DataService
                DataService = new WebServiceHost(typeof(RobotManagerDataService));
                // The host is only created here; it is opened in StartUp's DataService module
                // after the managers are ready, and closed in Shutdown.
                var wcfBinding = new WebHttpBinding();
                // Both limits are in bytes; with buffered transfer WCF requires MaxBufferSize to
                // be no larger than MaxReceivedMessageSize, so the two are raised together to
                // 140000.
                wcfBinding.MaxBufferSize = 140000;
                wcfBinding.MaxReceivedMessageSize = 140000;
                // The endpoint exposes IRequestHandler over plain HTTP on port 3333 of the
                // loopback host, so only local clients reach it.
                DataService.AddServiceEndpoint(typeof(IRequestHandler), wcfBinding, "http://localhost:3333/RobotManager/");
                Logger.DebugFormat("DataService created.");

                // create receiver
                try
                {

                    // The receiver is constructed now but does not listen until StartUp's last
                    // module calls StartListening with the configured ports.
                    DicomReceiver = new DicomReceiver(ClientManager, OrderManager);
                    // This read happens in the static constructor, before StartUp's CheckAllValues
                    // can create the FallbackSpecificCharacterSet entry with its ISO-8859-1
                    // default.
                    var charset = Database.GetValue("FallbackSpecificCharacterSet", string.Empty);
                    DicomReceiver.FallbackSpecificCharacterSet = charset;

                }
                catch (Exception ex)
                {
                    Logger.ErrorFormat("Failed to start up Dicom Receiver - {0}", ex.Message);
                    // The failure is logged with the DICOM context and rethrown, so the outer
                    // catch logs it again and the type initializer fails.
                    throw;
                }
                Logger.DebugFormat("DicomReceiver created.");


                // get paths to default label templates in use
                DefaultDiscLabelPath = Path.Combine(MainDir, "Labels\\Default Disc Label.lb4");
                DefaultPasswordPrintoutLabelPath = Path.Combine(MainDir, "Labels\\Default Password Label.hpp");

                // Created is the starting state; StartUp and Shutdown can only move State to later
                // values from here.
                State = ServerState.Created;
            }
            catch (Exception e)
            {
                // Rethrowing from a static constructor means every later access to this class
                // raises TypeInitializationException, so the host cannot run on a half-built
                // server.
                Logger.Error("Failed to initialize Robot Manager 3 - app will shut down.", e);
                throw;
            }
        }

        /// <summary>
        ///     Starts up license created and retreives license related setting from db and creates alert when license key is 
        ///     needed.
        /// </summary>
        private static void StartLicenseManager()
        {
            // create license first, will not start up dongle
            License = LicenseManager.CreateLicense();
            // The handler is attached before polling starts so that no state change raised by the
            // first poll is missed.
            License.LicenseChanged += OnLicenseChanged;
            // now start checking for dongle inserted
            License.StartPollingStatus();

            // initialize modulkey from database - should not conflict with dongle connected
            var dLicense = License as IDongleLicense;
            // The name is compared in lower case, so an entry stored as "ModuleKey" by
            // CheckAllValues matches; StartUp runs CheckAllValues before this method.
            var modulKeyValue = Database.Values.FirstOrDefault(v => v.Name.ToLower() == "modulekey");

            Logger.DebugFormat("License created.");
            // log status
            if (dLicense != null)
            {
                // An empty or missing stored key leaves whatever module key the dongle license
                // already holds untouched.
                if (modulKeyValue != null && !string.IsNullOrEmpty(modulKeyValue.Value))
                {
                    dLicense.ModuleKeyText = modulKeyValue.Value;
                }

                // Key texts are logged only for dongle licenses; other license types get no status
                // logging here beyond "License created".
                Logger.InfoFormat("License: DongleKey: '{0}'", dLicense.DongleKeyText);
                Logger.InfoFormat("License: ModuleKey: '{0}'", dLicense.ModuleKeyText);

                bool isDemoMode;
                // The out flag reports demo mode, and licensed is taken as its inverse: demo true
                // means not licensed.
                License.CheckIsApplicationLicensed((int)ApplicationType.RobotManager, out isDemoMode);
                bool isAppLicensed = !isDemoMode;

                if (isAppLicensed == false)
                {
                    // is a dongle connected and its module Key valid for an older version
                    bool isLicensedByDonge = dLicense.CheckDongleBit((int)ApplicationType.RobotManager);
                    // A dongle carrying the Robot Manager bit while the module key lacks the
                    // Blu-ray bit is read as a version 2 license, which only adds an upgrade hint
                    // to the demo-mode lines.
                    bool isLicensedByModulKey = dLicense.CheckModuleKeyBit((int)ApplicationType.RobotManager,
                                                                           (int)ModuleType.BlueRayMediumSupport);
                    if (isLicensedByDonge && !isLicensedByModulKey)
                    {
                        Logger.InfoFormat("License: RobotManager version 2 dongle found - please upgrade to version 3.");
                    }

                    Logger.InfoFormat("License: RobotManager 3 is running in demo mode.");
                    Logger.InfoFormat("License: Blu-ray medium support is running in demo mode.");
                    Logger.InfoFormat("License: Multi client support is running in demo mode.");
                    Logger.InfoFormat("License: Backup medium support is running in demo mode.");
                }
                else
                {
                    // Module supports RMB3.
                    bool supportsBluRay = License.CheckRobotManager3ModuleLicensed(ModuleType.BlueRayMediumSupport);
                    // In licensed mode each optional module is checked on its own, so for example
                    // Blu-ray can be licensed while backup media are not.
                    bool supportsMultiClient =
                        License.CheckRobotManager3ModuleLicensed(ModuleType.MultiClientSupport);
                    bool supportsBackup = License.CheckRobotManager3ModuleLicensed(ModuleType.BackupMediumSupport);

                    Logger.InfoFormat("License: RobotManager 3 is licensed.");
                    Logger.InfoFormat("License: Blu-ray medium support is {0} licensed.",
                                      supportsBluRay == true ? string.Empty : "not");
                    Logger.InfoFormat("License: Multi client support is {0} licensed.",
                                      supportsMultiClient == true ? string.Empty : "not");
                    Logger.InfoFormat("License: Backup medium support is {0} licensed.",
                                      supportsBackup == true ? string.Empty : "not");
                }
            }
        }



        /// <summary>
        /// Starts at DateTime.MinValue, so the first expiry notice always passes the one-hour check
        /// in OnLicenseChanged.
        /// </summary>
        private static DateTime LastExpiredMessage { get; set; }

        /// <summary>
        /// Called if license has changed.
        /// </summary>
        private static void OnLicenseChanged(object sender, LicenseEventArgs e)
        {
            // this is only a time limited version
            if (e.NewState == LicenseState.LicenseNotValid && DateTime.Now - LastExpiredMessage > TimeSpan.FromHours(1))
            {
                // The time is stored before the State check, so even a suppressed notice during
                // shutdown restarts the one-hour window.
                LastExpiredMessage = DateTime.Now;
                // The banner is written only while State orders below ShutDown in the enum.
                if (State < ServerState.ShutDown)
                {
                    Logger.Warn("*************************************");
                    Logger.Warn("*   This is a timelimited version   *");
                    Logger.Warn("*      This version has expired     *");
                    Logger.Warn("*************************************");
                }
            }
        }

        #endregion construction

        #region privates staring up/shutting down

        /// <summary>
        /// Runs one startup step, timing it; it returns true only after the action completes, and
        /// any exception is logged with the module name and thrown on to StartUp's catch, which
        /// shuts the server down.
        /// </summary>
        private static bool StartupModule(string moduleName, Action startupMethod)
        {
            // The stopwatch measures only the action; for example a step taking 1.2 seconds logs
            // "... initialized - 1200ms".
            var stopwatch = Stopwatch.StartNew();

            try
            {
                startupMethod();
                stopwatch.Stop();
                // An empty module name still runs the step but suppresses the timing line.
                if (!string.IsNullOrEmpty(moduleName))
                {
                    Logger.DebugFormat("Module {0} initialized - {1}ms", moduleName, stopwatch.ElapsedMilliseconds);
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.ErrorFormat("Failed to initialize Module {0}", moduleName);
                throw e;
            }
        }

        private static void OnCurrentStateChanging(ServerState newState)
        {
            // Moving to an equal state is allowed; only a step back in enum order, such as
            // StartedUp to StartingUp, throws, and it throws before State is changed.
            if (newState < State)
            {
                throw new InvalidOperationException(string.Format("Cannot change back to state {0}", newState));
            }
        }

        private static void OnCurrentStateChanged(ServerState newState)
        {
            // Listeners get null as sender because the server is static; the check avoids invoking
            // an event with no subscribers.
            if (CurrentStateChanged != null)
            {
                CurrentStateChanged(null, new ServerStateEventArgs(newState));
            }
        }

        /// <summary>
        ///     Change State to <paramref name="newState" />.
        /// </summary>
        private static void SetCurrentState(ServerState newState)
        {
            // The check runs first so that a rejected transition leaves State and its listeners
            // untouched; listeners are told only after State already holds the new value.
            OnCurrentStateChanging(newState);
            State = newState;
            OnCurrentStateChanged(newState);
        }

        /// <summary>
        ///     Check for default label-template and create database entries if neccessary.
        ///     Defaults are: standard disclabel template and standard password-printout label template
        /// </summary>
        private static void CheckDefaultLabelTemplates()
        {
            // Both template kinds share this description text, so it marks which rows count as the
            // standard label.
            const string standardLabelDescription = "Standard Label";

            // A missing default file is only logged; the database entry below is still checked and
            // created with FileExists true.
            if (!File.Exists(DefaultDiscLabelPath))
            {
                Logger.ErrorFormat("Default Disc Label file not found - '{0}'", DefaultDiscLabelPath);
            }

            // create standard label-template
            var standardCoverFormat = Database.CoverFormats.FirstOrDefault(cf => cf.LabelFilePath.ToLower() == DefaultDiscLabelPath.ToLower());
            // Without a row for the current default path, older rows with the standard description
            // are flagged as missing files, and a new standard row for the current path is added.
            if (standardCoverFormat == null)
            {
                // set other standard labels to not standard (maybe the label-file was moved and the default one does not exist anymore)
                var otherLabels = Database.CoverFormats.Where(ppl => ppl.Description == standardLabelDescription).ToList();
                foreach (var ppl in otherLabels)
                {
                    // These flag changes are tracked by the shared context and written by the
                    // SaveChanges call after the new row is added.
                    ppl.FileExists = false;
                }

                standardCoverFormat = new CoverFormat
                {
                    CreatedDate = DateTime.Now,
                    LastModifiedDate = DateTime.Now,
                    LabelFilePath = DefaultDiscLabelPath,
                    Description = standardLabelDescription,
                    FileExists = true
                };

                // Saving immediately gives the new row its id, which CheckDefaultClient relies on
                // when it picks the lowest-id cover format.
                Database.AddToCoverFormats(standardCoverFormat);
                Database.SaveChanges();
                Logger.InfoFormat("Default Disc Label file added to Database.");
            }

            // create standard password printout template
            if (!File.Exists(DefaultPasswordPrintoutLabelPath))
            {
                Logger.ErrorFormat("Default Password Printout Label file not found - '{0}'", DefaultPasswordPrintoutLabelPath);
            }

            // create standard password-printout-label 
            var standardPaswordPrintoutLabel =
                Database.PasswordPrintoutLabels.FirstOrDefault(
                    pl => pl.LabelFilePath.ToLower() == DefaultPasswordPrintoutLabelPath.ToLower());
            // Same steps as for disc labels: flag older standard rows, then add one for the
            // current default password label path.
            if (standardPaswordPrintoutLabel == null)
            {
                //   set other standard labels to not standard (maybe the label-file was moved and the default one does not exist anymore)
                var otherLabels =
                    Database.PasswordPrintoutLabels.Where(ppl => ppl.Description == standardLabelDescription).ToList();
                foreach (var ppl in otherLabels)
                {
                    ppl.FileExists = false;
                }

                standardPaswordPrintoutLabel = new PasswordPrintoutLabel
                {
                    CreatedDate = DateTime.Now,
                    LastModifiedDate = DateTime.Now,
                    LabelFilePath = DefaultPasswordPrintoutLabelPath,
                    Description = "Standard Label",
                    FileExists = true
                };

                Database.AddToPasswordPrintoutLabels(standardPaswordPrintoutLabel);
                Database.SaveChanges();
                Logger.InfoFormat("Default Password Printout Label file added to Database.");

            }
        }

        /// <summary>
        /// Check if there is a client record in the Clients table and creates a default if not.
        /// </summary>
        private static void CheckDefaultClient()
        {
            // A default client is added only when the table has no rows at all; existing clients
            // are never changed here.
            if (Database.Clients.Any() == false)
            {
                // This runs after CheckDefaultLabelTemplates, so at least one cover format and one
                // password label row exist for the lowest-id lookups; the smallest media size by
                // SizeInMb is used for both regular and backup media.
                var client = new Client
                    {
                        Name = "Your Name",
                        Institute = "Your Institution",
                        City = "Your City",
                        Address = "Your Address",
                        Phone = "Your Phone",
                        Fax = "Your Fax",
                        PostalCode = "Your Code",
                        UrlWebsite = "Url of your Website",
                        IsSuperClient = true,
                        BackupMediumPriority = 2,
                        BackupMediumSizeType = Database.MediaSizeTypes.OrderBy(m => m.SizeInMb).FirstOrDefault(),
                        BackupMediumCover = Database.CoverFormats.OrderBy(cf => cf.CoverFormatId).FirstOrDefault(),
                        BackupMediumPasswordPrintoutLabel = Database.PasswordPrintoutLabels.OrderBy(pl => pl.PasswordPrintoutLabelId).FirstOrDefault(),
                        BackupMinFillLevel = 80,
                        DoBackupMediumVerify = true,
                        TimeoutInSecs = 30,
                        MediumPriority = 2,
                        MediumSizeType = Database.MediaSizeTypes.OrderBy(m => m.SizeInMb).FirstOrDefault(),
                        MediumCover = Database.CoverFormats.OrderBy(cf => cf.CoverFormatId).FirstOrDefault(),
                        MediumPasswordPrintoutLabel = Database.PasswordPrintoutLabels.OrderBy(pl => pl.PasswordPrintoutLabelId).FirstOrDefault()
                    };          

                // The client is saved at once, so ClientManager.ReloadAll later in StartUp sees
                // it.
                Database.AddToClients(client);
                Database.SaveChanges();
            }
        }

        /// <summary>
        ///     Check if value with value <see name="valueName" /> exists and create if neccessary.
        ///     If <see name="defaultValue" /> is not empty and value is empty value <see name="defaultvalue" /> will be set.
        /// </summary>
        private static void CheckValue(string valueName, string defaultValue)
        {
            // An empty or null default never overwrites anything; it only matters when the entry
            // is created.
            bool valueIsSet = !string.IsNullOrEmpty(defaultValue);
            // Names are compared in lower case, so "hotfolder" finds an existing "HotFolder" entry
            // and no duplicate is created.
            var value = Database.Values.FirstOrDefault(v => v.Name.ToLower() == valueName.ToLower());
            if (value == null)
            {
                // A new entry stores the default even when it is empty, so the setting then exists
                // with an empty value.
                value = new Values
                {
                    Name = valueName,
                    Value = defaultValue,
                    CreatedDate = DateTime.Now,
                    LastModifiedDate = DateTime.Now
                };
                Database.AddToValues(value);
                Database.SaveChanges();
            }
            else
            {
                // An existing non-empty value is always kept; for example a stored
                // PasswordLetterCount of "12" stays "12", while a stored "" becomes "8".
                if (string.IsNullOrEmpty(value.Value))
                    if (valueIsSet)
                    {
                        value.Value = defaultValue;
                        Database.SaveChanges();
                    }
            }
        }

        /// <summary>
        ///     Check if values exists and set defaults for missing values.
        /// </summary>
        private static void CheckAllValues()
        {
            // check for DeviceID used - is neccessary for GetCurrentDevice() method to work at any time
            CheckValue("Device.CurrentDeviceId", "-1");

            // check for password letter count
            CheckValue("PasswordLetterCount", "8");

            // check for printer brand - available brands will be tried first
            CheckValue("PrinterBrand", "");

            // check for hotfolder
            CheckValue("HotFolder", "");

            // check for which device is currently in use
            CheckValue("Device.CurrentDeviceId", "0");

            // check for AdministratorPassword - not set at first start up
            CheckValue("AdministratorPassword", "");

            // check for IsSingleClientModeActive
            CheckValue("IsSingleClientModeActive", "1");

            // check for UseOneBackupMediumForAllClients
            CheckValue("UseOneBackupMediumForAllClients", "0");

            // check for IdentifyClientBy
            CheckValue("IdentifyClientBy", "1");

            // check for UseOneBackupMediumForAllClients
            CheckValue("UseOneBackupMediumForAllClients", "1");

            // check for language selection
            CheckValue("LanguageSelection", "en");

            // check for date format
            CheckValue("DateFormatSelection", "de-DE");

            // check for ModuleKey
            CheckValue("ModuleKey", "");

            // check for fallback specifccharacterset
            CheckValue("FallbackSpecificCharacterSet", "ISO-8859-1");

            // The label folder defaults depend on the DataRoot setting, so they are handled here
            // instead of by a plain CheckValue call.
            var v1 = Database.Values.FirstOrDefault(v => v.Name.ToLower() == "labeltemplatefolder".ToLower());
            // Both a missing entry and an empty value lead to the default; CheckValue then creates
            // the entry or fills the empty one.
            if (v1 == null || string.IsNullOrEmpty(v1.Value))
            {
                // Without DataRoot no default path can be built, so the entry stays missing or
                // empty and only an error is logged.
                if (!string.IsNullOrEmpty(Properties.Settings.Default.DataRoot))
                {
                    // For example a DataRoot of "D:\Data" gives "D:\Data\Labels\DiscLabel".
                    var lablepath = Path.Combine(Properties.Settings.Default.DataRoot, "Labels\\DiscLabel");
                    CheckValue("LabelTemplateFolder", lablepath);
                    Logger.InfoFormat("Path to Labelfiles missing - set to '{0}'", lablepath);
                }
                else
                {
                    Logger.ErrorFormat(
                        "Path to Label Files missing - Failed to resolve default Path because DataRoot is not defined.");
                }

            }

            // Same steps as above for the password printout template folder, using the
            // "Labels\PasswordPrintout" subfolder of DataRoot.
            var v2 = Database.Values.FirstOrDefault(
                v => v.Name.ToLower() == "PasswordPrintoutTemplateFolder".ToLower());
            if (v2 == null || string.IsNullOrEmpty(v2.Value))
            {
                if (!string.IsNullOrEmpty(Properties.Settings.Default.DataRoot))
                {
                    var labelPath = Path.Combine(Properties.Settings.Default.DataRoot, "Labels\\PasswordPrintout");
                    CheckValue("PasswordPrintoutTemplateFolder", labelPath);
                    Logger.InfoFormat("Path to Password Label Files missing - set to '{0}'", labelPath);
                }
                else
                {
                    Logger.ErrorFormat(
                        "Path to Labelfiles missing - Failed to resolve default Path because DataRoot is not defined.");
                }
            }
        }

        /// <summary>
        ///     Retreive path to root of installation directory from registry - if unable to read from registrey return
        ///     executable path
        /// </summary>
        private static string GetMainDirFromRegistry()
        {
            // The executing assembly's location is the fallback directory, so it is fetched before
            // the registry is tried.
            var assembly = Assembly.GetExecutingAssembly();
            if (assembly == null)
            {
                throw new Exception("Executing Assembly not found.");
            }

            try
            {
                // The key is opened read-only under HKEY_LOCAL_MACHINE; a missing key gives null
                // rather than an exception.
                var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\TORVOLIN\\RobotManager 3", false);
                if (key != null)
                {
                    // A value that is missing, not a string, or empty falls through to the
                    // executable's directory.
                    var mainDir = key.GetValue("MainDir") as string;
                    if (!string.IsNullOrEmpty(mainDir))
                        return mainDir;
                }

                // Reached only when the key or value was absent; registry exceptions take the
                // catch below, and both paths fall back to the same directory.
                Logger.ErrorFormat(
                    "Failed to read 'MainDir' value from registry: Value 'MainDir' not found - using location of executing assembly.");
            }
            catch (Exception e)
            {
                Logger.ErrorFormat("Failed to read 'MainDir' value from registry - {0} - using location of executing assembly.",
                                   e.Message);
            }

            // For example an executable at "C:\Program Files\App\Server.exe" yields "C:\Program
            // Files\App".
            return Path.GetDirectoryName(assembly.Location);
        }

        /// <summary>
        ///     The state of an order as the database holds it now.
        /// </summary>
        public static OrderState GetOrderState(int orderId)
        {
            // A short-lived context is used instead of the shared Database so the value is read
            // from the database now, not from entities cached in the shared context.
            using (var db = new RobotManagerEntities(EntityConnectionString))
            {
                // If no order has that id, FirstOrDefault yields the column type's default value,
                // which is then cast to OrderState without further checks.
                return (OrderState)db.Orders.Where(o => o.OrderId == orderId).Select(o => o.StateOrd).FirstOrDefault();
            }
        }

        /// <summary>
        ///     The operation of an order as the database holds it now.
        /// </summary>
        public static Operation GetCurrentOrderOperation(int orderId)
        {
            // Same fresh-context read as GetOrderState, for the current operation column; a
            // missing order also yields the column default cast to Operation.
            using (var db = new RobotManagerEntities(EntityConnectionString))
            {
                return (Operation)db.Orders.Where(o => o.OrderId == orderId).Select(o => o.CurrentOperationOrd).FirstOrDefault();
            }
        }

        /// <summary>
        ///     Connects to DB to check if DB is available.
        /// </summary>
        private static DatabaseVersion GetDatabaseVersion()
        {
            // Each call opens its own context, so a failed attempt leaves nothing behind for
            // WaitForSQLServer's next retry.
            using (var db = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                // Opening the connection explicitly makes an unreachable server fail here with an
                // exception, which is what WaitForSQLServer retries on.
                db.Connection.Open();
                db.Clients.ToString();

                // Returns null when the version table is empty; StartUp treats that as a fatal
                // startup error.
                return db.DatabaseVersion.FirstOrDefault();
            }
        }

        /// <summary>
        ///     Connect to database partner and make sure SQLServer IP is ready to recieve.
        /// </summary>
        private static DatabaseVersion WaitForSQLServer()
        {
            // Holds the latest failure so it can be rethrown once every attempt has failed.
            Exception e = null;

            // start with 3 tries after 10 secs
            // switch to 3 tires after 20 secs
            // switch to 3 tries after 30 secs
            // give up after that
            var retryTimes = new List<int> { 10, 10, 10, 20, 20, 20, 30, 30, 30 };

            // Nine attempts in total; a failed attempt waits 10, 20 or 30 seconds as listed, up to
            // 180 seconds of waiting overall.
            foreach (var retryTime in retryTimes)
            {
                try
                {
                    Logger.Debug("Trying to access database.");
                    // The first successful read ends the loop at once and returns the version row.
                    return GetDatabaseVersion();

                }
                catch (Exception ex)
                {
                    // Both the outer and inner exception messages are logged, since connection
                    // errors often carry their cause in the inner exception.
                    e = ex;
                    Logger.ErrorFormat("Failed to access database - {0} {1}", ex.Message,
                                       ex.InnerException != null ? ex.InnerException.Message : string.Empty);

                    // Every listed wait is below 150, so each failure is followed by its sleep,
                    // which blocks the calling thread.
                    if (retryTime < 150)
                    {
                        Logger.DebugFormat("retrying in {0} seconds.", retryTime);
                        Thread.Sleep(TimeSpan.FromSeconds(retryTime));
                    }
                }
            }

            // Throws the error of the last attempt, which StartUp's catch logs before shutting
            // down.
            throw e;
        }

        /// <summary>
        ///     Hides passwords contained in a connection string.
        /// </summary>
        private static string MaskPassword(string connectionString)
        {
            // Only used for the debug log line, so a string the builder cannot parse yields an
            // empty string instead of failing startup.
            try
            {
                // DbConnectionStringBuilder matches keys case-insensitively, so "Password=" and
                // "PWD=" are both found.
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                // Both common spellings of the password key are replaced; for example
                // "Server=s;Pwd=abc" becomes "server=s;pwd=*****".
                foreach (var key in new[] { "password", "pwd" })
                {
                    if (builder.ContainsKey(key))
                        builder[key] = "*****";
                }
                // The rebuilt string comes from the builder, so key case and order may differ from
                // the configured text.
                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        ///     Retrieves connection string from config-file. Replaces metadata information if neccessary.
        /// </summary>
        private static EntityConnectionStringBuilder BuildEntityConnectionString()
        {
            // search (for first, preferable the only) database connection string
            // make sure to select the first only, otherwise adding to project's settings may break the connection string building
            // make sure to deselect others first

            var sqlConectionStrigns = new List<ConnectionStringSettings>();

            // Remembers whether any EntityClient strings exist, only to choose the error message
            // when no usable database string is found.
            bool foundObsoleteEntityConnectionStrings = false;
            // This walks every configured connection string, including entries inherited from
            // machine-level configuration.
            foreach (var x in System.Configuration.ConfigurationManager.ConnectionStrings)
            {
                if (x is ConnectionStringSettings && (x as ConnectionStringSettings).ProviderName != "System.Data.EntityClient")
                {
                    // Entries mentioning aspnetdb, such as the membership database string that
                    // machine-level configuration commonly defines, are skipped so they are not
                    // picked as the application database.
                    if (!(x as ConnectionStringSettings).ConnectionString.ToLower().Contains("aspnetdb"))
                        sqlConectionStrigns.Add(x as ConnectionStringSettings);
                }
                if (x is ConnectionStringSettings && (x as ConnectionStringSettings).ProviderName == "System.Data.EntityClient")
                {
                    foundObsoleteEntityConnectionStrings = true;
                }
            }

            // Only the first remaining entry is used; any further plain connection strings are
            // ignored.
            var conectionstring = sqlConectionStrigns.FirstOrDefault();

            // With no usable entry the process cannot reach a database, so this throws inside the
            // static constructor.
            if (conectionstring == null)
            {
                var msg = string.Empty;
                if (foundObsoleteEntityConnectionStrings)
                {
                    msg = "EntityClient connectionsstrings are no longer supportet - Define database connectionstring instead.";
                }
                else
                {
                    msg = "No connectionstring defined for database connection.";
                }

                Logger.ErrorFormat(msg);
                throw new Exception(msg);
            }

            // The builder stays empty if the provider is not supported; that case only logs an
            // error and returns the empty builder.
            var entityStringBuilder = new EntityConnectionStringBuilder();

            Logger.DebugFormat("ConnectionString is '{0}'", MaskPassword(conectionstring.ConnectionString));

            // SQL Server and MySQL both use the schema mapping embedded in the assembly unchanged.
            if (conectionstring.ProviderName == "System.Data.SqlClient" || conectionstring.ProviderName == "MySql.Data.MySqlClient")
            {
                Logger.DebugFormat("Database provider is '{0}'", conectionstring.ProviderName);
                entityStringBuilder.Provider = conectionstring.ProviderName;
                entityStringBuilder.ProviderConnectionString = conectionstring.ConnectionString;
                entityStringBuilder.Metadata = "res://*/Entities.RobotManagerEntities.csdl|res://*/Entities.RobotManagerEntities.ssdl|res://*/Entities.RobotManagerEntities.msl";
            }
            else if (conectionstring.ProviderName == "System.Data.SqlServerCe.4.0")
            {
                // Set during the static constructor, so other code can read IsSQLServerCE from the
                // first access on.
                IsSQLServerCE = true;
                Logger.DebugFormat("Database provider is '{0}'", conectionstring.ProviderName);

                // Takes the first embedded resource whose name ends in SSDL, ignoring case.
                var resourceName =
                    Assembly.GetExecutingAssembly().GetManifestResourceNames().FirstOrDefault(
                        n => n.ToUpper().EndsWith("SSDL"));
                if (string.IsNullOrEmpty(resourceName))
                {
                    var msg = "SSDL Resource not found.";
                    Logger.ErrorFormat(msg);
                    throw new Exception(msg);
                }

                // SQL Server CE which provides no reflection on the database schema so we need to specify a *.ssdl-file.
                var path = Path.Combine(MainDir, "SQL Server CE 40.ssdl");
                // The embedded schema is rewritten and saved as "SQL Server CE 40.ssdl" in
                // MainDir, which therefore must be writable at startup; the file is overwritten on
                // every start.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    string text;
                    using (var reader = new StreamReader(stream))
                    {
                        text = reader.ReadToEnd();
                        reader.Close();
                    }

                    // The provider and the 2005 or 2008 manifest tokens are switched to the
                    // Compact 4.0 values so Entity Framework uses the Compact provider's type
                    // mapping.
                    text = text.Replace("Provider=\"System.Data.SqlClient\"", "Provider=\"System.Data.SqlServerCe.4.0\"");
                    text = text.Replace("ProviderManifestToken=\"2005\"", "ProviderManifestToken=\"4.0\"");
                    text = text.Replace("ProviderManifestToken=\"2008\"", "ProviderManifestToken=\"4.0\"");
                    // SQL Server Compact offers nvarchar but no varchar type, so every quoted
                    // varchar in the schema is replaced.
                    text = text.Replace("\"varchar\"", "\"nvarchar\"");
                    File.WriteAllText(path, text);
                    stream.Close();
                }

                // The provider string from the configuration is passed on unchanged; only the
                // metadata differs from the other branch.
                entityStringBuilder.Provider = conectionstring.ProviderName;
                entityStringBuilder.ProviderConnectionString = conectionstring.ConnectionString;

                // SQLServerCe will NOT provide schema information and so we need to specify an *.ssdl-file
                entityStringBuilder.Metadata = "res://*/Entities.RobotManagerEntities.csdl|" + path +
                                               "|res://*/Entities.RobotManagerEntities.msl";
            }
            else
            {
                // An empty provider name and an unknown one get different messages, and neither
                // stops construction here.
                if (string.IsNullOrEmpty(conectionstring.ProviderName))
                {
                    Logger.ErrorFormat("Database provider is not specified.");
                }
                else
                    Logger.ErrorFormat("Database provider '{0}' is not suported.", conectionstring.ProviderName);
            }

            // The caller only takes ConnectionString from this builder.
            return entityStringBuilder;
        }

        /// <summary>
        ///     Tries loading the DLL by its name and optionally checking the version
        /// </summary>
        private static void LoadDLLDependency(string assemblyName, Version minVersion)
        {
            try
            {
                // Loads by display name through the current AppDomain, so the normal probing paths
                // next to the executable are searched.
                var assembly = AppDomain.CurrentDomain.Load(assemblyName);

                // With a null minVersion only presence is checked; every call in
                // LoadDLLDependencies passes null.
                if (minVersion != null)
                    if (assembly.GetName().Version < minVersion)
                    {
                        string msg = string.Format("DLL '{0}' is not up to date. Version '{1}' is required.'",
                                                   assembly.FullName.Split(',')[0] + ".dll",
                                                   minVersion.ToString());
                        throw new Exception(msg);
                    }
                Logger.DebugFormat("{0} v{1} loaded...", assembly.FullName.Split(',')[0] + ".dll",
                                     assembly.GetName().Version);
            }
            catch (FileNotFoundException)
            {
                // The original exception is replaced by one that names the expected DLL file,
                // which is easier to act on in the startup log.
                throw new FileNotFoundException(string.Format("DLL '{0} not found. Check your installation directory.'",
                                                              assemblyName + ".dll"));
            }
            catch (BadImageFormatException)
            {
                // A wrong image format is also reported as FileNotFoundException, with a message
                // naming the DLL.
                throw new FileNotFoundException(string.Format("DLL '{0} has wrong format. DLL is .NET 2.0 or 64 bit version.'",
                                                              assemblyName + ".dll"));
            }
        }

        /// <summary>
        ///     Loads all .DLLs neccessary for an exact version known by assembly name and version
        /// </summary>
        private static void LoadDLLDependencies()
        {
            // Each load throws on the first missing assembly, so later ones in this list are not
            // checked after a failure.
            LoadDLLDependency("ClearCanvas.Common", null);
            LoadDLLDependency("ClearCanvas.Dicom", null);
            LoadDLLDependency("DotNetZip", null);
            LoadDLLDependency("MigraDoc.DocumentObjectModel", null);
            LoadDLLDependency("MigraDoc.Rendering", null);
            LoadDLLDependency("MigraDoc.RtfRendering", null);
            LoadDLLDependency("PdfSharp", null);
            LoadDLLDependency("Lanbero.LabelEditor", null);
            LoadDLLDependency("Lanbero.Library", null);
            LoadDLLDependency("System.Data.SqlServerCe", null);
        }
        #endregion

        /// <summary>
        ///     Starts the server and loads various resources.
        /// </summary>
        public static void StartUp()
        {
            try
            {
                // Moving to StartingUp first means a second StartUp call after StartedUp or
                // ShutDown throws from the state check.
                SetCurrentState(ServerState.StartingUp);

                // check database version
                var databaseVersion = WaitForSQLServer();
                // A reachable database with no version row is treated as fatal.
                if (databaseVersion == null)
                {
                    throw new ApplicationException("DatabaseVersion info is not available.");
                }

                Logger.DebugFormat("This version of Robot Manager 3 requires database version {0}", RequiredDatabaseVersion);
                Logger.DebugFormat("Current database version is {0}", databaseVersion.Version);

                // Both forms are accepted; with "3.2" required, "3.2" and "3.2.0" pass while "3.1"
                // or "3.2.1" throw.
                if (databaseVersion.Version != RequiredDatabaseVersion + ".0" && databaseVersion.Version != RequiredDatabaseVersion)
                {
                    throw new ApplicationException(string.Format("Current database version is not up to date. Please update to version '{0}'.", RequiredDatabaseVersion));
                }

                // The settings module also seeds database values, labels and the default client,
                // so it must run before the license check, which reads the ModuleKey value.
                StartupModule("Checking properties and settings", () =>
                {
                    Logger.DebugFormat("IncomingDataStorageLocation is '{0}'",
                                       Properties.Settings.Default.IncomingDataStorageLocation);
                    Logger.DebugFormat("TempMediaStorageLocation is '{0}'",
                                       Properties.Settings.Default.TempMediaStorageLocation);
                    Logger.DebugFormat("MediumDefaultContentLocation is '{0}'",
                                       Properties.Settings.Default.MediumDefaultContentLocation);
                    Logger.DebugFormat("MediumEncryptionContentLocation is '{0}'",
                                       Properties.Settings.Default.MediumEncryptionContentLocation);

                    try
                    {
                        try
                        {
                            var d = DateTime.Now;
                            // Formatting the current time throws for an invalid pattern, which is
                            // how the setting is validated.
                            d.ToString(Properties.Settings.Default.ShortDateFormat);
                        }
                        catch (Exception)
                        {
                            Logger.Error("Specified ShortDateFormat '{0}' is invalid - default will be used.");
                            // Writing through the indexer changes the setting in memory only for
                            // this run; it is not saved back to the configuration file.
                            Properties.Settings.Default["ShortDateFormat"] = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                        }
                    }
                    finally
                    {
                        // The finally block logs the format in effect, whether it was the
                        // configured one or the culture default.
                        Logger.DebugFormat("Current date in short format is '{0}'", DateTime.Now.ToString(Properties.Settings.Default.ShortDateFormat));
                    }

                    try
                    {
                        try
                        {
                            var d = DateTime.Now;
                            d.ToString(Properties.Settings.Default.LongDateFormat);
                        }
                        catch (Exception)
                        {
                            Logger.Error("Specified LongDateFormat '{0}' is invalid - default will be used.");
                            Properties.Settings.Default["LongDateFormat"] = System.Globalization.DateTimeFormatInfo.CurrentInfo.LongDatePattern;
                        }
                    }
                    finally
                    {
                        Logger.DebugFormat("Current date in long format is '{0}'", DateTime.Now.ToString(Properties.Settings.Default.LongDateFormat));
                    }

                    try
                    {
                        try
                        {
                            var d = DateTime.Now;
                            d.ToString(Properties.Settings.Default.ShortTimeFormat);
                        }
                        catch (Exception)
                        {
                            Logger.Error("Specified ShortTimeFormat '{0}' is invalid - default will be used.");
                            Properties.Settings.Default["ShortTimeFormat"] = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                        }
                    }
                    finally
                    {
                        Logger.DebugFormat("Current time in short format is '{0}'", DateTime.Now.ToString(Properties.Settings.Default.ShortTimeFormat));
                    }

                    try
                    {
                        try
                        {
                            var d = DateTime.Now;
                            d.ToString(Properties.Settings.Default.LongTimeFormat);
                        }
                        catch (Exception)
                        {
                            Logger.Error("Specified LongTimeFormat '{0}' is invalid - default will be used.");
                            Properties.Settings.Default["LongTimeFormat"] = System.Globalization.DateTimeFormatInfo.CurrentInfo.LongTimePattern;
                        }
                    }
                    finally
                    {
                        Logger.DebugFormat("Current time in long format is '{0}'", DateTime.Now.ToString(Properties.Settings.Default.LongTimeFormat));
                    }

                    // check for basic database settings
                    CheckAllValues();
                    // Runs after CheckAllValues and before CheckDefaultClient, so the default
                    // client can reference the template rows created here.
                    CheckDefaultLabelTemplates();
                    // Must follow the label checks because the new client takes the lowest-id
                    // cover format and password label.
                    CheckDefaultClient();
                });

                // check for license
                StartupModule("Check License", StartLicenseManager);

                // check for label templates available
                StartupModule("Scanning label-template-folder for template files", () => { Database.GetUpdatedCoverFormats(); });

                // Paths and descriptions are trimmed before the folder scan so later path
                // comparisons are not thrown off by surrounding spaces.
                StartupModule("Scanning password printout label template folder for template files", () =>
                              {
                                  try
                                  {
                                      var allPaswordPrintoutLabelTemplates =
                                          Database.PasswordPrintoutLabels;
                                      foreach (var pplt in allPaswordPrintoutLabelTemplates)
                                      {
                                          // A null path or description would throw here; the catch
                                          // below logs it and the scan still runs.
                                          pplt.LabelFilePath = pplt.LabelFilePath.Trim();
                                          pplt.Description = pplt.Description.Trim();
                                      }
                                      // One save covers all trimmed rows; on failure none of the
                                      // remaining work in this block is skipped except the save
                                      // itself.
                                      Database.SaveChanges();
                                  }
                                  catch (Exception e)
                                  {
                                      // The error is only logged, so trimming problems never stop
                                      // startup.
                                      Logger.Error("Error while removing spaces from PasswordPrintoutLabels.", e);
                                  }
                                  Database.GetUpdatedPasswordPrintoutLabels();
                              });

                // scan for currently installed printers to compare against possible local printers used for password printout
                StartupModule("Starting LocalPrinterScan for password-printout-printers", () => LocalPrinters.Refresh(Database));

                // check for readiness of locations
                StartupModule("Initialize StorageLocations", () =>
                                                                 {
                                                                     // CreateDirectory does nothing if the folder exists
                                                                     // and creates any missing parent folders otherwise.
                                                                     Directory.CreateDirectory(Properties.Settings.Default.MediumDefaultContentLocation);
                                                                 });

                // connect to the robot device
                StartupModule("RobotDevice", () =>
                {
                    // The shared context is locked while its values are read because other threads
                    // may already be using it.
                    lock (Database.SyncRoot)
                    {
                        // Matching uses Contains, so any value whose name includes "hotfolder" in
                        // any case is taken, the first found.
                        var hotfolder = Database.Values.FirstOrDefault(v => v.Name.ToLower().Contains("hotfolder"));
                        RobotDeviceFactory.Hotfolder = hotfolder != null ? hotfolder.Value : string.Empty;

                        // Names containing "robotdevicehost" also cover the port entry, so names
                        // with "robotdevicehostport" are excluded to pick the host.
                        var host = Database.Values.FirstOrDefault(v => v.Name.ToLower().Contains("robotdevicehost") && !v.Name.ToLower().Contains("robotdevicehostport"));
                        RobotDeviceFactory.Host = host != null ? host.Value : string.Empty;

                        // Missing host, port or hotfolder entries become empty strings before the
                        // factory is asked for a device.
                        var p = Database.Values.FirstOrDefault(v => v.Name.ToLower().Contains("robotdevicehostport"));
                        RobotDeviceFactory.PortOnHost = p != null ? p.Value : string.Empty;
                    }
                    // The factory properties must be set before this call; later calls to
                    // GetInstance below are used for the same device.
                    RobotDevice = RobotDeviceFactory.GetInstance();

                    // A brand-specific default hotfolder is filled in only when none is
                    // configured; other brands keep the empty value.
                    if (string.IsNullOrEmpty(RobotDeviceFactory.Hotfolder))
                    {
                        // Brand names are compared in upper case, so "Epson" and "EPSON" both
                        // match.
                        if (RobotDeviceFactory.GetInstance().BrandType.ToUpper() == "EPSON")
                        {
                            RobotDeviceFactory.Hotfolder = "C:\\EPSON\\TDBridge\\Orders\\";
                            RobotDeviceFactory.GetInstance().SetHotfolder(RobotDeviceFactory.Hotfolder);

                            // The default is saved only if a hotfolder entry already exists;
                            // CheckAllValues created one with an empty value at first start.
                            lock (Database.SyncRoot)
                            {
                                var hotfolder = Database.Values.FirstOrDefault(v => v.Name.ToLower().Contains("hotfolder"));
                                if (hotfolder != null)
                                {
                                    hotfolder.Value = RobotDeviceFactory.Hotfolder;
                                    Database.SaveChanges();
                                    Logger.InfoFormat("Hotfolder path missing - set to '{0}'", RobotDeviceFactory.Hotfolder);
                                }
                            }
                        }
                        else if (RobotDeviceFactory.GetInstance().BrandType.ToUpper() == "PRIMERA")
                        {
                            RobotDeviceFactory.Hotfolder = "C:\\PTBurnJobs\\";
                            RobotDeviceFactory.GetInstance().SetHotfolder(RobotDeviceFactory.Hotfolder);

                            lock (Database.SyncRoot)
                            {
                                var hotfolder = Database.Values.FirstOrDefault(v => v.Name.ToLower().Contains("hotfolder"));
                                if (hotfolder != null)
                                {
                                    hotfolder.Value = RobotDeviceFactory.Hotfolder;
                                    Database.SaveChanges();
                                    Logger.InfoFormat("Hotfolder path missing - set to '{0}'", RobotDeviceFactory.Hotfolder);
                                }
                            }
                        }
                    }

                    // This check comes after the hotfolder handling, so a null device fails the
                    // RobotDevice module through the thrown exception.
                    if (RobotDevice == null)
                    {
                        string msg = "Failed to access RobotDevice - RobotDevice was not created";
                        Logger.ErrorFormat(msg);
                        throw new Exception(msg);
                    }
                });

                // StartupModule either returns true or throws, so a failure here reaches the outer
                // catch as the module's own exception.
                if (!StartupModule("ClientManager", () => ClientManager.ReloadAll()))
                {
                    throw new Exception("Failed to startup Clientmanager");
                }

                // DeviceManager receives the device connected by the previous module, so it must
                // run after it.
                if (!StartupModule(
                "DeviceManager", () => DeviceManager.Initialize(RobotDevice)))
                {
                    throw new Exception("Failed to startup DeviceManager");
                }

                // Orders are loaded and recovered before the data service opens and before DICOM
                // data is accepted.
                if (!StartupModule("OrderManager", () =>
                                      {
                                          Logger.Info("Reading data of created orders from database...");
                                          OrderManager.InitializeOrderList();
                                          // Runs after the order list is built, since recovery
                                          // works on the orders just loaded.
                                          OrderManager.RecoverOrders();
                                          Logger.Info("Orders initialized - ready to receive DICOM data.");
                                      }))
                {
                    throw new Exception("Failed to startup OrderManager");
                }
                // Opening the host starts serving the local HTTP endpoint created in the static
                // constructor.
                if (!StartupModule("DataService", () => { DataService.Open(); }))
                {
                    throw new Exception("Failed to startup DataService");
                }

                // StartedUp is set before DICOM listening starts, so listeners see it once all
                // other modules are ready.
                SetCurrentState(ServerState.StartedUp);

                // finally start accepting DICOM data
                if (!StartupModule("DicomReceiver", () =>
                                                       {
                                                           // The query is deferred and is enumerated twice,
                                                           // once for the listening ports and once for the log
                                                           // lines, each time in ascending port order.
                                                           var portMappings =
                                                               ClientManager.PortMappings.OrderBy(pm => pm.Port);

                                                           // One listener per mapped port, all with the
                                                           // configured local AE title.
                                                           DicomReceiver.StartListening(Properties.Settings.Default.LocalAETitle,
                                                                                        portMappings.Select(
                                                                                            pm => pm.Port));

                                                           // handle change - reject all if license expires
                                                           License.LicenseChanged += (sender, e) =>
                                                           {
                                                               // This second license handler, added beside
                                                               // OnLicenseChanged, makes the receiver reject all
                                                               // incoming data once the license becomes invalid.
                                                               if (e.NewState == LicenseState.LicenseNotValid)
                                                               {
                                                                   // The flag is never reset to false here, so a later
                                                                   // valid license does not reopen the receiver in this
                                                                   // run.
                                                                   DicomReceiver.RejectAllIncomingData = true;
                                                               }
                                                           };

                                                           foreach (var pm in portMappings)
                                                           {
                                                               Logger.DebugFormat("waiting for {0} data on port {1}", pm.MediumType.Name, pm.Port);
                                                           }

                                                       }))
                {
                    throw new Exception("Failed to startup DicomReceiver");
                }
                // The setting belongs to the DICOM library's own configuration; it is only
                // reported here.
                if (ClearCanvas.Dicom.DicomSettings.Default.DoNotAcceptBigEndianExplicitData)
                {
                    Logger.InfoFormat("Option DicomSettings.DoNotAcceptBigEndianExplicitData is enabled. BigEndianExplicit data will not be accepted.");
                }
                // Device polling starts last, after all services are up.
                if (RobotDevice != null)
                    RobotDevice.StartPollingStatus();
                
                Logger.InfoFormat("Application has successfully started up.");
            }
            catch (Exception e)
            {
                Logger.Error("Exception while starting up:", e);
                Logger.ErrorFormat("Failed to start up - application will shut down.");

                // Any startup failure ends in Shutdown, which sets ShutDown and calls
                // ShutdownAction; the exception is not rethrown to the caller.
                Shutdown();
            }
        }

        /// <summary>
        ///     Shuts down the server and unloads various resources.
        /// </summary>
        public static void Shutdown()
        {
            // Calling Shutdown a second time throws instead of stopping services twice.
            if (State >= ServerState.ShutDown)
            {
                throw new InvalidOperationException("Server is already shut down.");
            }

            // Shuttingdown is set first so OnLicenseChanged's State check already sees the server
            // leaving.
            SetCurrentState(ServerState.Shuttingdown);

            // License polling stops first so no license events arrive while the other services are
            // torn down.
            if (License != null) License.StopPollingStatus();

            // Each service is checked for null because Shutdown also runs after a startup that
            // failed partway.
            if (RobotDevice != null)
            {
                RobotDevice.StopPollingStatus();
                // The device is disposed only if its type implements IDisposable; the property is
                // cleared either way.
                if (RobotDevice is IDisposable)
                    (RobotDevice as IDisposable).Dispose();
                RobotDevice = null;
            }
            if (DataService != null)
            {
                // Close is called only on an opened host; a host that never opened is just
                // dropped.
                if (DataService.State == CommunicationState.Opened)
                    DataService.Close();
                DataService = null;
            }
            // The receiver stops listening last among the services; the shared Database context is
            // left in place.
            if (DicomReceiver != null)
            {
                DicomReceiver.StopListening();
                DicomReceiver = null;
            }
           
            // ShutDown is set before the host's action runs, so the action sees the final state.
            SetCurrentState(ServerState.ShutDown);

            // The host sets this action; it is the last step of every shutdown, including one
            // caused by a failed StartUp.
            if (ShutdownAction != null)
            {
                ShutdownAction();
            }
        }
        #region public properties

        /// <summary>
        /// The shared context used by the managers and startup checks; its SyncRoot is locked where
        /// the robot device module reads values.
        /// </summary>
        public static RobotManagerEntities Database { get; private set; }
        public static WebServiceHost DataService { get; private set; }
        public static OrderManager OrderManager { get; private set; }
        public static ClientManager ClientManager { get; private set; }
        public static DicomReceiver DicomReceiver { get; private set; }
        public static DeviceManager DeviceManager { get; private set; }
        public static LoggingManager LoggingManager { get; private set; }
        /// <summary>
        /// Null until the RobotDevice startup module runs, and null again after Shutdown.
        /// </summary>
        public static Lanbero.RobotDevice.IRobotDevice RobotDevice { get; private set; }
        /// <summary>
        /// Moves only forward in ServerState order, from Created through StartingUp and StartedUp
        /// to Shuttingdown and ShutDown.
        /// </summary>
        public static ServerState State { get; private set; }
        public static ILicense License { get; private set; }
        /// <summary>
        /// Raised after each state change with a null sender; a subscriber's exception propagates
        /// into the code that changed the state.
        /// </summary>
        public static event ServerStateHandler CurrentStateChanged;
        /// <summary>
        /// The dispatcher of the thread that first touched this class.
        /// </summary>
        public static Dispatcher UIDispatcher { get; private set; }
        /// <summary>
        /// Public setter so the host can decide what happens once the server has shut down.
        /// </summary>
        public static Action ShutdownAction { get; set; }
        /// <summary>
        /// Kept as a string so methods such as GetOrderState can open short-lived contexts
        /// independent of Database.
        /// </summary>
        public static string EntityConnectionString { get; private set; }
        public static string MainDir { get; private set; }
        /// <summary>
        /// True only when the configuration selects the SQL Server Compact 4.0 provider.
        /// </summary>
        public static bool IsSQLServerCE { get; private set; }

        /// <summary>
        /// Both paths are fixed under MainDir in the static constructor and used as keys for the
        /// standard label rows.
        /// </summary>
        public static string DefaultDiscLabelPath { get; private set; }
        public static string DefaultPasswordPrintoutLabelPath { get; private set; }
        #endregion
    }

}
