/*
 * Ties the lifetime of the static client to the WPF application's. The constructor subscribes to
 * client state changes, OnStartup queues the client's startup on the dispatcher, and OnExit shuts
 * the client down. When the client reports StartedUp, the handler publishes its MainViewModel as
 * an application resource and starts its loops; on Shuttingdown it stops them. Static helpers run
 * delegates synchronously on the application's dispatcher.
 */
namespace Lanbero.RobotManager.WebGUI
{
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using log4net;
    using WPFLocalizeExtension.Engine;

    public partial class RobotManagerApp
    {
        private static readonly ILog Logger;

        static RobotManagerApp()
        {
            Logger = LogManager.GetLogger(typeof(RobotManagerApp));

            // Runs once, on the thread that first uses this type, which is normally the one
            // constructing the application.
            Thread.CurrentThread.Name = "WPF UI-Thread";
        }

        public RobotManagerApp()
        {
            // Subscribing here attaches the handler before OnStartup triggers StartUp, so the
            // StartedUp transition is not missed.
            RobotManagerClient.ClientStateChanged += new ClientStateHandler(RobotManagerClientStateChanged);

            Logger.Debug("RobotManagerApp started...");
        }

        private void RobotManagerClientStateChanged(object sender, ClientStateEventArgs e)
        {
            switch (e.NewState)
            {
                case ClientState.StartedUp:
                    try
                    {
                        // (Re-)Assign this ViewModel explicitly to access it via binding.
                        this.Resources["MainViewModel"] = RobotManagerClient.MainViewModel;

                        RobotManagerClient.MainViewModel.StartUpdateLoops();
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and not rethrown, so the handler returns normally
                        // without running loops.
                        Logger.Error("Failed to start update-loops.", ex);
                    }
                    break;
                case ClientState.Shuttingdown:
                    // The null check covers a shutdown that happens before any view model exists.
                    if (RobotManagerClient.MainViewModel != null)
                        RobotManagerClient.MainViewModel.ShutDownUpdateLoops();
                    break;
                case ClientState.Created:
                    break;
                case ClientState.StartingUp:
                    break;
                case ClientState.ShutDown:
                    break;
                default:
                    break;
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Initialize WPFLocalizationExtension culture.
            LocalizeDictionary.Instance.Culture = CultureInfo.CreateSpecificCulture("en");

            // Use Dispatcher to startup client on UI-Thread.
            this.Dispatcher.BeginInvoke(new Action(() => RobotManagerClient.StartUp()), DispatcherPriority.Background);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            RobotManagerClient.Shutdown();
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Error("Unhandled Exception: ", e.Exception);

            // Marking the exception handled keeps the application running after it is logged.
            e.Handled = true;
        }

        /// <summary>
        /// Invoke on UI thread.
        /// </summary>
        public static void InvokeOnUIThread(
            Action action)
        {
            // Wraps the parameterless action in a one-argument lambda and passes null as the
            // ignored argument, so both overloads share one path.
            InvokeOnUIThread<object>(param => { action(); }, null);
        }

        /// <summary>
        /// Invoke on UI thread.
        /// </summary>
        public static void InvokeOnUIThread<T>(
            Action<T> actionWithParam, T param)
        {
            if (actionWithParam == null)
                throw new ArgumentNullException("action");

            RobotManagerApp CurrentApp = RobotManagerApp.Current as RobotManagerApp;
            // When Current is missing or of another type, the delegate is not run at all.
            if (CurrentApp != null)
            {
                // Dispatcher.Invoke blocks the caller until the delegate finishes on the UI
                // thread.
                CurrentApp.Dispatcher.Invoke(actionWithParam, param);
            }
        }

        public static Boolean IsXBAP
        {
            get { return BrowserInteropHelper.IsBrowserHosted; }
        }
    }
}
