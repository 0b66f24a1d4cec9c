/*
 * Keeps a WCF Data Services context in step with the server by sending asynchronous query batches.
 * Derived classes supply the queries in FillQueryBatch and consume each result in
 * OnResponseReceived. BatchQueryComplete hands out those results, updates the client connection
 * status and then reopens the ReadyForUpdate gate. Refresh and RejectChanges both try that gate
 * without waiting, so only one batch is in flight at a time, and a call made while one is running
 * returns false. Save and cancel commands are enabled only while HasChanges is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Services.Client;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Lanbero.RobotManager.WebGUI.Code;
using MVVMFramework.Command;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public abstract class DataServiceBasedViewModel<TDataServiceContext> : ViewModelBase where TDataServiceContext : DataServiceContext
    {
        /// <summary>
        /// Auto-reset event created signalled. A successful WaitOne(0) consumes the signal, and it
        /// stays closed until BatchQueryComplete sets it again in its finally block (or at once when
        /// the batch holds no query).
        /// </summary>
        protected AutoResetEvent ReadyForUpdate { get; private set; }

        public DataServiceBasedViewModel(Uri dataServiceUri)
        {
            ReadyForUpdate = new AutoResetEvent(true);
            if (dataServiceUri == null)
                throw new ArgumentNullException("dataServiceUri");
            DataServiceUri = dataServiceUri;
            // The context is created by reflection, so TDataServiceContext needs a public
            // constructor taking a single Uri; otherwise construction throws here.
            RemoteDatabase = (TDataServiceContext)Activator.CreateInstance(typeof (TDataServiceContext), dataServiceUri);
        }

        /// <summary>
        /// Completion callback of BeginExecuteBatch, which can run off the UI thread; that is why
        /// derived handlers marshal list changes through RobotManagerApp.InvokeOnUIThread.
        /// </summary>
        private void BatchQueryComplete(IAsyncResult asyncResult)
        {
            try
            {
                var response = RemoteDatabase.EndExecuteBatch(asyncResult);
                foreach (QueryOperationResponse queryOperationResponse in response)
                {
                    // Each operation in the batch carries its own error. A failed one sets the
                    // status to its error and a successful one clears it, so the status ends up
                    // reflecting the last response processed.
                    if (queryOperationResponse.Error != null)
                    {
                        RobotManagerClient.SetConnectionStatus(queryOperationResponse.Error);
                        OnCommunicationError(queryOperationResponse.Error);
                    }
                    else
                    {
                        RobotManagerClient.SetConnectionStatus(null);
                        OnResponseReceived(queryOperationResponse);
                    }
                }
                OnAfterBatchCompleteReceived(response);
            }
            catch (Exception ex)
            {
                // Reached when EndExecuteBatch or a response handler throws;
                // OnAfterBatchCompleteReceived is then skipped for this batch.
                RobotManagerClient.SetConnectionStatus(ex);
                OnCommunicationError(ex);
            }
            finally
            {
                // Set in finally so the gate reopens even after a failure; without it every later
                // Refresh or RejectChanges would return false.
                ReadyForUpdate.Set();
            }
            // RejectChanges passes true as state and Refresh passes null, so commands are
            // requeried here only after a reject.
            if (asyncResult.AsyncState != null)
                RobotManagerApp.InvokeOnUIThread(() => CommandManager.InvalidateRequerySuggested());
        }

        protected virtual void FillQueryBatch(List<DataServiceRequest> requests)
        {
        }

        /// <summary>
        /// Membership is tested with Contains on both sides. Example: list {A,B} and response {B,C}
        /// give {B,C} with add and remove, and {A,B,C} with add only.
        /// </summary>
        protected void SynchronizeWithList<TEntity>(QueryOperationResponse response, IList<TEntity> list, bool add, bool remove) where TEntity : class
        {
            if (response == null)
                throw new ArgumentNullException("response");
            if (response.Query.ElementType != typeof(TEntity))
                throw new ArgumentException(string.Format("ElementType of Response {0} not equals Type of DataServiceCollection {1}",
                                                            response.Query.ElementType, typeof(TEntity)));

            //read all items from response
            var responseItems = response.Cast<TEntity>().ToList();

            //add all items from the response which are not yet in the DataServiceCollection
            if (add)
            {
                // The Where is lazy and re-checks the list for each element as the loop runs, so
                // an item appearing twice in the response is added only once.
                var newItems = responseItems.Where(i => !list.Contains(i));
                foreach (var newItem in newItems)
                {
                    list.Add(newItem);
                }
            }

            //remove all items from the DataServiceCollection which are not contained in the response
            if (remove)
            {
                // Materialised with ToList before removing, so the list is not changed while it is
                // being enumerated.
                var missingItems = list.Where(i => !responseItems.Contains(i)).ToList();
                foreach (var missingItem in missingItems)
                {
                    list.Remove(missingItem);
                }
            }
        }

        protected void AddNewItemsToList<TEntity>(QueryOperationResponse response, IList<TEntity> list) where TEntity : class
        {
            SynchronizeWithList(response, list, true, false);
        }

        protected virtual void OnResponseReceived(QueryOperationResponse response)
        {
        }

        protected virtual void OnCommunicationError(Exception ex)
        {
            // Joins the message of the exception and of every inner exception, each preceded by a
            // space, into one log line.
            var sb = new StringBuilder();
            var current = ex;
            while (current != null)
            {
                sb.Append(" ");
                sb.Append(current.Message);
                current = current.InnerException;
            }
            RobotManagerClient.Logger.ErrorFormat("Error while processing DataService Response - {0}", sb);

            var handler = CommunicationError;
            if (handler != null) handler(this, new ExceptionEventArgs(ex));
        }

        protected virtual void OnAfterBatchCompleteReceived(DataServiceResponse response)
        {
        }

        protected virtual void OnBeforeRefresh(ref bool cancelRequest)
        {
            // All subscribers share one CancelEventArgs, so the Cancel value left after the last
            // handler decides; with no subscriber cancelRequest keeps its incoming value.
            var handler = BeforeUpdate;
            if (handler != null)
            {
                var args = new CancelEventArgs();
                handler(this, args);
                cancelRequest = args.Cancel;
            }
        }

        /// <summary>
        /// Re-reads the batch with OverwriteChanges so server values replace local edits of tracked
        /// entities. Returns false without queuing anything while another batch is still running.
        /// </summary>
        public bool RejectChanges()
        {
            if (ReadyForUpdate.WaitOne(0))
            {
                var queryBatch = new List<DataServiceRequest>();
                FillQueryBatch(queryBatch);
                if (queryBatch.Count > 0)
                {
                    RemoteDatabase.MergeOption = MergeOption.OverwriteChanges;
                    RemoteDatabase.BeginExecuteBatch(BatchQueryComplete, true, queryBatch.ToArray());
                }
                else
                {
                    ReadyForUpdate.Set();
                }
                return true;
            }
            return false;
        }

        public virtual bool Refresh()
        {
            bool cancelRequest = false;
            // Cancellation is checked before the gate, so a cancelled refresh does not consume the
            // ReadyForUpdate signal.
            OnBeforeRefresh(ref cancelRequest);
            if (cancelRequest)
                return false;

            if (ReadyForUpdate.WaitOne(0))
            {
                var queryBatch = new List<DataServiceRequest>();
                FillQueryBatch(queryBatch);
                if (queryBatch.Count > 0)
                {
                    RemoteDatabase.MergeOption = MergeOption.PreserveChanges;
                    RemoteDatabase.BeginExecuteBatch(BatchQueryComplete, null, queryBatch.ToArray());
                }
                else
                {
                    ReadyForUpdate.Set();
                }
                return true;
            }

            return false;
        }

        public virtual void SaveChanges()
        {
            // Synchronous call that blocks the calling thread; the requery afterwards lets Save
            // and Cancel re-evaluate their CanExecute.
            RemoteDatabase.SaveChanges();
            CommandManager.InvalidateRequerySuggested();
        }

        public virtual bool HasChanges
        {
            get
            {
                return RemoteDatabase.HasChangedEntities() || RemoteDatabase.HasChangedLinks();
            }
        }

        public Uri DataServiceUri { get; private set; }

        public TDataServiceContext RemoteDatabase { get; set; }

        #region Commands

        private DelegateCommand _SaveCommand;
        public DelegateCommand SaveCommand
        {
            get
            {
                // Created on first access and cached, so bindings always see the same command
                // instance.
                return _SaveCommand ?? (_SaveCommand = new DelegateCommand(() => SaveChanges(), () => HasChanges));
            }
        }

        private DelegateCommand _CancelCommand;
        public DelegateCommand CancelCommand
        {
            get
            {
                return _CancelCommand ?? (_CancelCommand = new DelegateCommand(() => RejectChanges(), () => HasChanges));
            }
        }

        private DelegateCommand _RefreshCommand;
        public DelegateCommand RefreshCommand
        {
            get
            {
                return _RefreshCommand ?? (_RefreshCommand = new DelegateCommand(() => Refresh(), () => true));
            }
        }
        #endregion

        /// <summary>
        /// Raised from OnCommunicationError, which may run on the batch callback thread rather than
        /// the UI thread.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> CommunicationError;
        public event EventHandler<CancelEventArgs> BeforeUpdate;
    }
}
