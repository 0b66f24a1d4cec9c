/*
 * Runs the RobotManager server as a WPF application. Logging and the UI thread name are set up
 * once, and any unhandled dispatcher exception is logged and swallowed. Startup claims a
 * machine-wide named mutex and quits with a message when another instance already holds it.
 * Otherwise it gives the server a way to close the app on the UI thread and starts the server on a
 * one-shot thread-pool timer. On exit the server is shut down if it started, then the mutex and
 * the logging are released.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.ServiceModel.Web;
using System.Windows;
using System.Security.AccessControl;
using System.Security.Principal;

using log4net;

namespace Lanbero.RobotManager.Server
{
    public class RobotManagerServerApp : Application
    {
        // Every class that does logging has a Logger
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RobotManagerServerApp));

        /// <summary>
        /// Holding the timer in a property keeps it referenced, so it is not garbage collected
        /// before its single callback fires.
        /// </summary>
        private Timer StartupTimer { get; set; }

        static RobotManagerServerApp()
        {
            // The log file of the App.config's log4net section.
            log4net.Config.XmlConfigurator.Configure();

            //Set Thread.Name so exceptions have the correct name attached.
            if (String.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                Thread.CurrentThread.Name = "WPF UI Thread";
            }
        }

        public RobotManagerServerApp()
        {
            // Subscribing in the constructor means every exception that reaches the dispatcher
            // goes to DoUnhandledException.
            this.DispatcherUnhandledException += DoUnhandledException;
        }

        private void DoUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Error("Unhandled Exception: ", e.Exception);
            // Marking the exception handled keeps the application running instead of letting WPF
            // terminate it.
            e.Handled = true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            bool singleInstance;
            // WorldSid is the Everyone group, so processes under any account can open the mutex.
            SecurityIdentifier identifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            MutexSecurity mutexSecurity = new MutexSecurity();
            mutexSecurity.AddAccessRule(new MutexAccessRule(identifier, MutexRights.FullControl, global::System.Security.AccessControl.AccessControlType.Allow)); // Everyone has full control
            mutexSecurity.AddAccessRule(new MutexAccessRule(identifier, MutexRights.ChangePermissions, global::System.Security.AccessControl.AccessControlType.Deny)); // Everyone CANNOT change permissions
            mutexSecurity.AddAccessRule(new MutexAccessRule(identifier, MutexRights.Delete, global::System.Security.AccessControl.AccessControlType.Deny)); // Everyone CANNOT delete file
            // The Global prefix makes the name visible across all sessions on the machine.
            // createdNew is false when another process already created it, and initiallyOwned only
            // takes effect for the creator.
            SingleInstanceMutex = new Mutex(true, @"Global\RobotManager 3", out singleInstance, mutexSecurity);
            if (singleInstance == false)
            {
                string message = "Another instance of RobotManager is already running.";
                MessageBox.Show(message, "RobotManager 3", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.ErrorFormat(message);
                LogManager.Shutdown();

                Shutdown();
                return;
            }

            // The server calls this from its own threads; Dispatcher.Invoke moves Shutdown onto
            // the UI thread, because Application.Shutdown must run there.
            RobotManagerServer.ShutdownAction = () =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.Shutdown();
                    }));
            };

            // Startup cannot run on the WPF ui thread as it will cause issues with the console.
            StartupTimer = new Timer((state) =>
            {
                // Runs on a thread-pool thread about 250 ms after OnStartup; the period of 0 means
                // the callback fires only once.
                RobotManagerServer.StartUp();
                // The timer is not needed after its single run, so the callback releases it
                // itself.
                StartupTimer.Dispose();
            }, null, 250, 0);
        }

        private Mutex SingleInstanceMutex;

        protected override void OnExit(ExitEventArgs e)
        {
            // Take the server down
            if (RobotManagerServer.State == ServerState.StartedUp)
            {
                // The server is shut down only if it reached StartedUp, so exiting during a failed
                // or unfinished startup skips this call.
                RobotManagerServer.Shutdown();
            }

            SingleInstanceMutex.Close();

            // Flushes and closes the log4net appenders last, so messages written during shutdown
            // are kept.
            LogManager.Shutdown();

            base.OnExit(e);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("SplashScreen.xaml", System.UriKind.Relative);
        }

        /// <summary>
        /// RobotManagerServerApp Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.STAThreadAttribute()]
        public static void Main()
        {
            RobotManagerServerApp app = new RobotManagerServerApp();
            // StartupUri is set before Run, so WPF opens SplashScreen.xaml once startup has run.
            app.InitializeComponent();
            // Run starts the dispatcher loop and blocks until the application shuts down.
            app.Run();
        }
    }
}
