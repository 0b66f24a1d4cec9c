/*
 * An ObservableCollection that raises its change events on the thread that created it. One copy
 * for the ActiveMediaCreator and the WebGUI (namespace Lanbero.RobotManager, compiled into both).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Specialized;

namespace Lanbero.RobotManager
{
    [Serializable]
    public class MultiThreadObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Captured once at construction; change notifications raised on any other thread are sent
        /// through it.
        /// </summary>
        private SynchronizationContext creationSyncContext;

        /// <summary>
        /// Compared against the current thread to decide whether an event can be raised directly.
        /// </summary>
        private Thread creationThread;

        public MultiThreadObservableCollection()
            : base()
        {
            this.InstallSynchronizationContext();
        }

        public MultiThreadObservableCollection(List<T> list)
            : base(list)
        {
            this.InstallSynchronizationContext();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // On the creating thread, the event is raised synchronously without going through the
            // context.
            if (this.creationThread == Thread.CurrentThread)
            {
                this.OnCollectionChangedInternal(e);
                return;
            }

            // Send blocks the modifying thread until handlers have run on the creator's context.
            this.creationSyncContext.Send(state => this.OnCollectionChangedInternal(e), null);
        }

        private void InstallSynchronizationContext()
        {
            this.creationSyncContext = SynchronizationContext.Current;
            this.creationThread = Thread.CurrentThread;

            // A thread without a context, such as a plain worker, falls back to the WPF
            // application dispatcher, which needs Application.Current to exist.
            if (this.creationSyncContext == null)
            {
                this.creationSyncContext = new DispatcherSynchronizationContext(Application.Current.Dispatcher);
            }
        }

        internal void OnCollectionChangedInternal(NotifyCollectionChangedEventArgs e)
        {
            // If the event is raised on a background thread, an attached debugger stops here
            // before the event goes out.
            if (Thread.CurrentThread.IsBackground)
                System.Diagnostics.Debugger.Break();

            base.OnCollectionChanged(e);
        }

    }
}
