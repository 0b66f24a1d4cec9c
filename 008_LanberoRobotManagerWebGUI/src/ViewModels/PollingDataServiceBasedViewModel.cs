/*
 * Adds a timer-driven refresh loop and an orderly shutdown to the data service base class. Once
 * StartUpdateLoop runs, the timer calls Refresh on a thread-pool thread every UpdateIntervalInMs.
 * ShutDown stops the timer and signals ShutdownCompletedEvent, either at once when ReadyForUpdate
 * is signalled or from the tick whose Refresh then finishes. ReadyForUpdate is tested without
 * blocking and set again before completing.
 */
using System;
using System.Data.SqlClient;
using System.Data.Services.Client;
using System.Threading;
using System.Windows;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public abstract class PollingDataServiceBasedViewModel<TDataServiceContext> : DataServiceBasedViewModel<TDataServiceContext> where TDataServiceContext : DataServiceContext
    {
        #region public methods

        public PollingDataServiceBasedViewModel(Uri dataServiceUri)
            : base(dataServiceUri)
        {
            ShutdownCompletedEvent = new ManualResetEvent(false);
            // A due time of Int32.MaxValue keeps the timer idle until StartUpdateLoop, which
            // applies the UpdateIntervalInMs current at that call.
            UpdateLoopTimer = new Timer(new TimerCallback(UpdateLoopTick), null, Int32.MaxValue, UpdateIntervalInMs);
            UpdateIntervalInMs = 3000;
        }

        /// <summary>
        /// Exceptions are swallowed, so a failed refresh leaves the loop running for the next tick.
        /// </summary>
        private void UpdateLoopTick(Object state)
        {
            try
            {
                // is a shutdown in progress?
                if (this.IsShuttingDown && ReadyForUpdate.WaitOne(0))
                {
                    OnShutdownComplete();
                    ReadyForUpdate.Set();
                    return;
                }
                Refresh();
                // is a shutdown in progress?
                if (this.IsShuttingDown && ReadyForUpdate.WaitOne(0))
                {
                    OnShutdownComplete();
                    ReadyForUpdate.Set();
                    return;
                }
            }
            catch { }
        }

        private void OnShutdownComplete()
        {
            IsShutdownComplete = true;
            ShutdownCompletedEvent.Set();
        }

        #endregion

        #region properties

        /// <summary>
        /// Interval in ms until next update is initiated.
        /// </summary>
        public Int32 UpdateIntervalInMs { get; set; }
        private Timer UpdateLoopTimer { get; set; }
        private Boolean IsShuttingDown { get; set; }

        public void StartUpdateLoop()
        {
            if (!IsShuttingDown)
            {
                UpdateLoopTimer.Change(0, UpdateIntervalInMs);
            }
        }

        public void StopUpdateLoop()
        {
            UpdateLoopTimer.Change(Int32.MaxValue, UpdateIntervalInMs);
        }

        /// <summary>
        /// If ReadyForUpdate is signalled, shutdown completes here; otherwise a running tick
        /// completes it after its Refresh.
        /// </summary>
        public void ShutDown()
        {
            IsShuttingDown = true;
            StopUpdateLoop();
            if (ReadyForUpdate.WaitOne(0))
            {
                ReadyForUpdate.Set();
                OnShutdownComplete();
            }
        }

        public Boolean IsShutdownComplete { get; private set; }
        public ManualResetEvent ShutdownCompletedEvent { get; private set; }

        #endregion
    }
}
