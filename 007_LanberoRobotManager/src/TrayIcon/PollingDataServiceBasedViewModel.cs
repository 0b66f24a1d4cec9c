/*
 * Polls a data service off the GUI thread with one System.Threading.Timer, whose ticks call
 * OnBeforeUpdate, Refresh and OnAfterUpdate in that order. StartUpdateLoop and StopUpdateLoop only
 * retime that timer, so it is created once and never rebuilt. BatchQueryComplete is an async
 * callback that ends a batch on RemoteDatabase and sends each sub-response to OnResponseReceived
 * or OnCommunicationError. It always clears IsUpdateInProgress when it finishes.
 */
using System;
using System.Threading;
using System.Data.Services.Client;

namespace Lanbero.RobotManager.TrayIcon
{
    /// <summary>
    /// This class handles off-gui-thread polling of a data service with a configurable polling rate.
    /// </summary>
    public abstract class PollingDataServiceBasedViewModel<TDataServiceContext> :
        DataServiceBasedViewModel<TDataServiceContext>
        where TDataServiceContext : DataServiceContext
    {
        private Timer UpdateLoopTimer
        {
            get;
            set;
        }

        private int _UpdateIntervalInMs;

        private bool _UpdateLoopRunning;

        public PollingDataServiceBasedViewModel(Uri dataServiceUri) :
            base(dataServiceUri)
        {
            // A due time of int.MaxValue (about 24.8 days) keeps the timer idle until
            // StartUpdateLoop. The period passed here is still 0, because the interval is only
            // assigned on the next statement.
            UpdateLoopTimer = new Timer(
                UpdateLoopTick, null,
                int.MaxValue,
                UpdateIntervalInMs);

            // The field starts at 0, so this assignment always raises the UpdateIntervalInMs
            // change notification.
            UpdateIntervalInMs = 3000;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the hooks and Refresh all run off the GUI thread.
        /// </summary>
        private void UpdateLoopTick(object state)
        {
            OnBeforeUpdate();

            Refresh();

            OnAfterUpdate();
        }

        private void BatchQueryComplete(IAsyncResult asyncResult)
        {
            try
            {
                try
                {
                    DataServiceResponse response;
                    TDataServiceContext context = RemoteDatabase;
                    // Any exception from ending the batch or from either handler goes to
                    // OnCommunicationError in the catch below.
                    response = context.EndExecuteBatch(asyncResult);

                    foreach (QueryOperationResponse subresponse in response)
                    {
                        if (subresponse.Error != null)
                        {
                            OnCommunicationError(subresponse.Error);
                        }
                        else
                        {
                            OnResponseReceived(subresponse);
                        }
                    }
                }
                catch (Exception ex)
                {
                    OnCommunicationError(ex);
                }
            }
            finally
            {
                // This is in finally so the flag resets even if OnCommunicationError itself
                // throws.
                IsUpdateInProgress = false;
            }
        }

        #region ViewModel Hooks
        protected virtual void OnBeforeUpdate()
        { }

        protected virtual void OnAfterUpdate()
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/sets the update interval in ms
        /// </summary>
        public int UpdateIntervalInMs
        {
            get
            {
                return _UpdateIntervalInMs;
            }
            // A new interval does not retime the timer; it takes effect on the next
            // StartUpdateLoop or StopUpdateLoop.
            set
            {
                if (value != _UpdateIntervalInMs)
                {
                    _UpdateIntervalInMs = value;
                    OnPropertyChanged("UpdateIntervalInMs");
                }
            }
        }
        #endregion

        public void StartUpdateLoop()
        {
            // A due time of 0 fires the first tick at once, then again every UpdateIntervalInMs
            // ms.
            UpdateLoopTimer.Change(0, UpdateIntervalInMs);
            UpdateLoopRunning = true;
        }

        public void StopUpdateLoop()
        {
            // Pushes the next tick out to int.MaxValue ms; a tick that is already running is not
            // interrupted.
            UpdateLoopTimer.Change(int.MaxValue, UpdateIntervalInMs);
            UpdateLoopRunning = false;
        }

        public bool UpdateLoopRunning
        {
            get
            {
                return _UpdateLoopRunning;
            }
            set
            {
                if(value != _UpdateLoopRunning)
                {
                    _UpdateLoopRunning = value;
                    OnPropertyChanged("UpdateLoopRunning");
                }
            }
        }
    }
}
