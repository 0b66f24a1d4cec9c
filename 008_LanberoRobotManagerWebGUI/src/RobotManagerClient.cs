/*
 * Coordinates the client's lifetime. It steps through startup and shutdown states, builds the main
 * view model from the configured service URL, and keeps the connection-lost and server-running
 * flags in step with the view model and event listeners. The static constructor starts a
 * one-second timer that recomputes whether the server is running: for a local URL it probes a
 * named global mutex, and otherwise it inverts the connection-lost flag. Callers report connection
 * errors through SetConnectionStatus, and each change of a flag raises its own event.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Lanbero.RobotManager.WebGUI.ViewModels;
using Lanbero.RobotManager.WebGUI.Properties;
using log4net;

namespace Lanbero.RobotManager.WebGUI
{
    public static class RobotManagerClient
    {
        public static ILog Logger = LogManager.GetLogger(typeof(RobotManagerApp));

        private static DateTime StartupTime { get; set; }

        public static event ClientStateHandler ClientStateChanging;

        public static event ClientStateHandler ClientStateChanged;

        static RobotManagerClient()
        {
            MutexAccessLock = new object();
            StartupTime = DateTime.Now;
            // Due time 0 makes the first check run at once, then once every 1000 ms on a
            // thread-pool thread. Change events for IsServerRunning are therefore raised off the
            // calling thread.
            IsServerRunningTimer = new Timer(state => { IsServerRunning = GetIsServerRunning(); }, null, 0, 1000);
        }

        /// <summary>
        /// Errors from the action are logged and swallowed, so startup carries on. The elapsed time
        /// is logged only on success.
        /// </summary>
        private static void StartupModule(string moduleName, System.Action startupMethod)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            try
            {
                // Just call the method.
                startupMethod();
                stopwatch.Stop();
                Logger.InfoFormat("Module {0} initialized - {1}ms", moduleName, stopwatch.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Failed to initialize Module {0}", moduleName), ex);
            }
        }

        private static void OnCurrentStateChanging(ClientState newState)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null call.
            ClientStateHandler handler = RobotManagerClient.ClientStateChanging;
            if (handler != null)
                handler(null, new ClientStateEventArgs(newState));
        }

        private static void OnCurrentStateChanged(ClientState newState)
        {
            ClientStateHandler handler = RobotManagerClient.ClientStateChanged;
            if (handler != null)
                handler(null, new ClientStateEventArgs(newState));
        }

        public static RobotManagerViewModel MainViewModel { get; private set; }

        private static bool _IsConnectionLost;

        public static bool IsConnectionLost
        {
            get { return _IsConnectionLost; }
            private set
            {
                // The event is raised only on a real change, so repeated identical reports are
                // silent.
                if (value != _IsConnectionLost)
                {
                    _IsConnectionLost = value;
                    OnConnectionLostChanged();
                }
            }
        }

        public static bool IsRunningLocal
        {
            // This is a plain substring test on the whole URL text, not a check of the parsed
            // host.
            get { return Lanbero.RobotManager.WebGUI.Properties.Settings.Default.ServiceUrl.Contains("127.0.0.1") || Lanbero.RobotManager.WebGUI.Properties.Settings.Default.ServiceUrl.Contains("localhost"); }
        }

        public static Exception ConnectionStatus { get; private set; }

        public static void SetConnectionStatus(Exception ex)
        {
            // A cleared status (null) is always applied. An error is ignored until 15 seconds
            // after type initialization. For example, an error reported at 10 s changes nothing,
            // while one at 20 s sets IsConnectionLost to true. ConnectionStatus is assigned before
            // the flag, so OnConnectionLostChanged pushes the new error.
            if (ex == null || (DateTime.Now - StartupTime) > TimeSpan.FromSeconds(15))
            {
                ConnectionStatus = ex;
                IsConnectionLost = (ex != null);
            }
        }

        private static ClientState _ClientState;

        public static ClientState CurrentState
        {
            get { return _ClientState; }
            private set
            {
                if (value != _ClientState)
                {
                    // A state may not go back, and it may not move more than one enum value
                    // forward, except into Shuttingdown. The Changing handlers run while
                    // CurrentState still holds the old value, and the Changed handlers run after it
                    // is updated.
                    if (value < _ClientState)
                        throw new InvalidOperationException(String.Format("Cannot change back to state {0}", value));
                    else if (value > (_ClientState + 1) && value != ClientState.Shuttingdown)
                        throw new InvalidOperationException(String.Format("Cannot change state from {0} to {1}", CurrentState, value));

                    OnCurrentStateChanging(value);
                    _ClientState = value;
                    OnCurrentStateChanged(value);
                }
            }
        }

        public static void StartUp()
        {
            CurrentState = ClientState.StartingUp;

            // The Uri constructor throws on a relative or malformed URL. That happens outside
            // StartupModule, so it is not caught here and the state stays at StartingUp.
            var serviceUri = new Uri(Lanbero.RobotManager.WebGUI.Properties.Settings.Default.ServiceUrl, UriKind.Absolute);

            StartupModule("MainView", () =>
            {
                try
                {
                    MainViewModel = new ViewModels.RobotManagerViewModel(serviceUri);
                    // These values are copied in because changes made before the view model
                    // existed could not be pushed to it, since OnConnectionLostChanged skips a
                    // null MainViewModel.
                    MainViewModel.IsConnectionLost = IsConnectionLost;
                    MainViewModel.ConnectionStatus = ConnectionStatus;
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to create MainViewModel.", ex);
                }
            }
                );

            // StartedUp is reached even if view model creation failed, so MainViewModel may still
            // be null.
            CurrentState = ClientState.StartedUp;
        }

        public static void Shutdown()
        {
            // Each assignment must be the next state in order, so both steps are made in turn and
            // each raises its own Changing and Changed events.
            CurrentState = ClientState.Shuttingdown;

            CurrentState = ClientState.ShutDown;

            // The timer is stopped only after the states are set. A callback that is already
            // running may still finish.
            if (IsServerRunningTimer != null)
            {
                IsServerRunningTimer.Dispose();
                IsServerRunningTimer = null;
            }
        }

        private static bool? _IsServerRunning;

        public static bool? IsServerRunning
        {
            get { return _IsServerRunning; }
            set
            {
                if (value != _IsServerRunning)
                {
                    _IsServerRunning = value;
                    OnIsServerRunningChanged();
                }
            }
        }

        public static event EventHandler IsConnectionLostChanged;

        private static void OnConnectionLostChanged()
        {
            if (MainViewModel != null)
            {
                MainViewModel.ConnectionStatus = ConnectionStatus;
                MainViewModel.IsConnectionLost = IsConnectionLost;
            }
            EventHandler handler = RobotManagerClient.IsConnectionLostChanged;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }

        public static event EventHandler IsServerRunningChanged;

        private static bool ValidateServiceUrl(string url, out string errorText)
        {
            if (string.IsNullOrEmpty(url))
            {
                errorText = "Remote Service Url is not defined.";
                return false;
            }

            // IsMatch has no anchors, so the URL passes if a scheme followed by slashes or
            // backslashes appears anywhere in the text.
            if (Regex.IsMatch(url, @"((https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\))+[\w\d:#@%/;$()~_?\+-=\\\.&]*)"))
            {
                errorText = string.Empty;
                return true;
            }
            else
            {
                errorText = string.Format("{0} is not valid. Use url like: http://192.168.0.11:3333/RobotManager/", url);
                return false;
            }
        }

        private static void OnIsServerRunningChanged()
        {
            EventHandler handler = RobotManagerClient.IsServerRunningChanged;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }

        private static DateTime? LastMutexAccess { get; set; }

        private static object MutexAccessLock;

        private static Timer IsServerRunningTimer { get; set; }

        private static bool? GetIsServerRunning()
        {
            // For a remote service no mutex is visible, so the result comes from the
            // connection-lost flag instead.
            if (IsRunningLocal)
            {
                if (LastMutexAccess != null)
                {
                    // The result is throttled. Within one second of the last probe, the cached
                    // value is returned.
                    if ((DateTime.Now - (DateTime)LastMutexAccess).TotalMilliseconds < 1000)
                        return IsServerRunning;
                }

                // The method waits at most 10 ms for the lock. If another probe holds it, the
                // cached value is returned rather than blocking the timer thread.
                if (Monitor.TryEnter(MutexAccessLock, 10))
                {
                    try
                    {
                        var allowEveryoneRule =
                            new SecurityIdentifier(WellKnownSidType.WorldSid, null);

                        // The access rules grant everyone full control but deny changing
                        // permissions and deleting. This lets processes under other accounts or
                        // sessions open the same Global mutex.
                        var securitySettings = new MutexSecurity();
                        securitySettings.AddAccessRule(new MutexAccessRule(allowEveryoneRule, MutexRights.FullControl,
                            AccessControlType.Allow));
                        securitySettings.AddAccessRule(new MutexAccessRule(allowEveryoneRule, MutexRights.ChangePermissions,
                            AccessControlType.Deny));
                        securitySettings.AddAccessRule(new MutexAccessRule(allowEveryoneRule, MutexRights.Delete,
                            AccessControlType.Deny));

                        // Create the mutex.
                        bool createdNew;
                        // If createdNew is false, another process already holds a mutex of this
                        // name, and that is read as "server running". The handle is released when
                        // the using block ends.
                        using (Mutex mutex = new Mutex(true, @"Global\RobotManager 3", out createdNew, securitySettings))
                        {
                            LastMutexAccess = DateTime.Now;
                            // The property is assigned here, which raises its event. The timer's
                            // later assignment of the same value then does nothing, because of the
                            // change check.
                            IsServerRunning = !createdNew;
                            return !createdNew;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(MutexAccessLock);
                    }
                }
                else
                    return IsServerRunning;
            }
            else
                return !IsConnectionLost;
        }
    }
}
