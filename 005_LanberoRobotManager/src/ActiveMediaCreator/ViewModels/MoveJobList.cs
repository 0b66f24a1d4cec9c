/*
 * Holds all move jobs and exposes five live views of them by status: waiting, running, successful,
 * canceled and failed. Each inserted job's PropertyChanged is watched, and a Status change
 * refreshes every view on the views' dispatcher thread, since jobs change status on worker
 * threads. Removing or clearing is refused while a job is running and happens under the
 * collection's SyncRoot lock, the same lock the job processor holds while picking the next job.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Linq;
using ClearCanvas.Dicom.Network.Scu;
using System.ComponentModel;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public class MoveJobList : ObservableCollection<MoveJobViewModel>
    {

        #region Ctor

        /// <summary>
        /// All views share this collection as their source and belong to the dispatcher of the
        /// thread that constructs the list.
        /// </summary>
        public MoveJobList()
        {
            // Any ScuStatus value other than the four listed counts as failed.
            Func<ScuStatus, bool> isFailedStatus = (status) =>
            {
                switch (status)
                {
                    case ScuStatus.NotRunning:
                    case ScuStatus.Running:
                    case ScuStatus.SuccessfullyCompleted:
                    case ScuStatus.Canceled:
                        return false;
                    default:
                        return true;
                }
            };

            Func<object, bool> isRunning = (job) => ((MoveJobViewModel)job).Status == ScuStatus.Running;

            // Tests for NotRunning; used by the Waiting view.
            Func<object, bool> isCompleted = (job) => ((MoveJobViewModel)job).Status == ScuStatus.NotRunning;

            Waiting = new ListCollectionView(this);
            Waiting.Filter = (job) => { return isCompleted(job); };
            Running = new ListCollectionView(this);
            Running.Filter = (job) => { return isRunning(job); };

            Canceled = new ListCollectionView(this);
            Canceled.Filter = (job) => { return ((MoveJobViewModel)job).Status == ScuStatus.Canceled; };
            Failed = new ListCollectionView(this);
            Failed.Filter = (job) => { return isFailedStatus(((MoveJobViewModel)job).Status); };
            Successfull= new ListCollectionView(this);
            Successfull.Filter = (job) => { return ((MoveJobViewModel)job).Status == ScuStatus.SuccessfullyCompleted; };
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Filters are evaluated only on refresh, so without this a job would stay in its old view.
        /// Successfull's dispatcher stands for all five views, since they were created together;
        /// Invoke blocks the calling worker thread until the refresh is done.
        /// </summary>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Status")
            {
                if (!Successfull.CheckAccess())
                {
                    Successfull.Dispatcher.Invoke(new System.Action(() =>
                    {
                        Waiting.Refresh();
                        Running.Refresh();
                        Failed.Refresh();
                        Successfull.Refresh();
                        Canceled.Refresh();
                    }));
                }
                else
                {
                    Waiting.Refresh();
                    Running.Refresh();
                    Failed.Refresh();
                    Successfull.Refresh();
                    Canceled.Refresh();
                }
            }
        }

        #endregion

        #region Overrides
        protected override void ClearItems()
        {
            // The running check comes before any unsubscribing, so a refused clear leaves the list
            // and its handlers unchanged.
            lock (((System.Collections.ICollection)this).SyncRoot)
            {
                var runningJobs = this.Where(j => j.Status == ScuStatus.Running);
                if (runningJobs.Count() > 0)
                    throw new InvalidOperationException("Cannot clear list while it contains running jobs.");

                foreach (var oldItem in this)
                {
                    oldItem.PropertyChanged -= ItemPropertyChanged;
                }
                base.ClearItems();
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (((System.Collections.ICollection)this).SyncRoot)
            {
                // base[index] throws for an out-of-range index before anything is changed.
                var move = base[index];
                if (move.Status == ScuStatus.Running)
                    throw new InvalidOperationException("Cannot remote a job while it is running.");


                // Unsubscribing means a removed job no longer triggers refreshes of these views.
                move.PropertyChanged -= ItemPropertyChanged;
                base.RemoveItem(index);
            }
        }

        protected override void InsertItem(int index, MoveJobViewModel item)
        {
            // Subscribed before the base insert, so a status change right after insertion already
            // refreshes the views.
            item.PropertyChanged += ItemPropertyChanged;
            base.InsertItem(index, item);
        }
        #endregion

        #region Properties

        public ListCollectionView Waiting { get; private set; }
        public ListCollectionView Running { get; private set; }
        public ListCollectionView Successfull { get; private set; }
        public ListCollectionView Failed { get; private set; }
        public ListCollectionView Canceled { get; private set; }
        #endregion


    }
}
