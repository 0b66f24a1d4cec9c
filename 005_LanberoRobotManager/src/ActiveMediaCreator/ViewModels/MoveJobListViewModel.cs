/*
 * Runs queued move jobs in the background with a cap on how many run at once. A background thread
 * started by the constructor polls the job list every 100 ms, takes a NotRunning job under the
 * list's lock, and starts a dedicated thread for its Move when a slot is free. ShutDown ends only
 * that polling loop.
 */
using System;
using System.Linq;
using System.Threading;
using ClearCanvas.Dicom.Network.Scu;
using log4net;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public class MoveJobListViewModel
    {

        #region Ctor
        public MoveJobListViewModel()
        {
            Jobs = new MoveJobList();
            new System.Threading.Thread(new ThreadStart(() => 
            { 
                ProcessJobs(); 
            })){IsBackground = true}.Start();            
        }

        /// <summary>
        /// Starts at most one job per poll. The query view model inserts jobs at index 0, so
        /// FirstOrDefault takes the most recently queued waiting job.
        /// </summary>
        private void ProcessJobs()
        {
            while (!_IsShutdownInitialized)
            {
                // take next "NotRunning" Job
                MoveJobViewModel job;
                lock (((System.Collections.ICollection)Jobs).SyncRoot)
                {
                    job = Jobs.FirstOrDefault(j => j.Status == ScuStatus.NotRunning);
                }
                if (job != null)
                {
                    // The increment reserves a slot; if that exceeds the cap, the slot is given
                    // back and the job stays NotRunning until a later poll. Example: cap 4 with 4
                    // running gives 5, which is decremented back to 4.
                    var numberOfActiveThreads = Interlocked.Increment(ref _NumberOfActiveThreads);
                    if (numberOfActiveThreads > _MaxNumberOfThreads)
                        Interlocked.Decrement(ref _NumberOfActiveThreads);
                    else
                    {
                        // Move threads are foreground threads, so they keep running and keep the
                        // process alive after ShutDown.
                        var thread = new System.Threading.Thread(
                            () => {
                                try
                                {
                                    job.Move();
                                }
                                finally
                                {
                                    Interlocked.Decrement(ref _NumberOfActiveThreads);
                                }
                            });
                        // Marked Running before the thread starts, so the next poll cannot pick
                        // the same job again; the decrement in finally frees the slot even when
                        // Move throws.
                        job.Status = ScuStatus.Running;
                        thread.Start();
                    }

                }

                Thread.Sleep(100);
                
            }
        }

        private void CleanUpJobs()
        {            
            lock (((System.Collections.ICollection)Jobs).SyncRoot)
            {
            }
        }
        #endregion

        #region Properties

        public MoveJobList Jobs { get; private set; }
        #endregion

        private bool _IsShutdownInitialized = false;
        private int _NumberOfActiveThreads = 0;
        private int _MaxNumberOfThreads = 4;

        #region Shutdown
        public void ShutDown()
        {
            _IsShutdownInitialized = true;
        }
        #endregion

        #region MaxNumberOfThreads
        /// <summary>
        /// Accepts 1 to 10 inclusive and throws otherwise; a new value applies from the next poll
        /// and does not stop jobs already running.
        /// </summary>
        public int MaxNumberOfThreads
        {
            get
            {
                return _MaxNumberOfThreads;
            }
            set
            {
                if (value < 1 || value > 10)
                    throw new ArgumentNullException("MaxNumberOfThreads must be > 1 and < 10.");
                _MaxNumberOfThreads = value;
            }
        }
        #endregion
    }
}
