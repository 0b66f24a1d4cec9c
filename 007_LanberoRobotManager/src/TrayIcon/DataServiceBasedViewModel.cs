/*
 * Base view model that refreshes data through a WCF Data Services context by sending one batch of
 * queries at a time. A subclass supplies the queries in FillQueryBatch and receives each
 * successful response in OnResponseReceived, often merging it into a list with
 * SynchronizeResponseWithList. Failed responses and exceptions go to OnCommunicationError, which
 * raises CommunicationError. IsUpdateInProgress prevents overlapping batches: it is set before a
 * batch starts and cleared in the async callback. The Save, Cancel and Refresh commands are
 * created lazily and wrap SaveChanges, RejectChanges and Refresh.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using MVVMFramework.Command;

namespace Lanbero.RobotManager.TrayIcon
{
  public abstract class DataServiceBasedViewModel<TDataServiceContext> : ViewModelBase where TDataServiceContext : DataServiceContext
  {
    // Events
    public event EventHandler<ExceptionEventArgs> CommunicationError;

    // Properties
    public Uri DataServiceUri { get; private set; }
    /// <summary>
    /// Created in the constructor through TDataServiceContext's constructor that takes a Uri. If
    /// the type has no such constructor, Activator throws.
    /// </summary>
    public TDataServiceContext RemoteDatabase { get; set; }

    /// <summary>
    /// True when either the changed-entity check or the changed-link check reports pending changes
    /// on the context. Serves as the can-execute condition of Save and Cancel.
    /// </summary>
    public bool HasChanges
    {
      get
      {
        return RemoteDatabase.HasChangedEntities() || RemoteDatabase.HasChangedLinks();
      }
    }

    /// <summary>
    /// Set when a batch starts. Cleared in BatchQueryComplete, when the batch holds no query, or
    /// when BeginExecuteBatch throws.
    /// The setter raises PropertyChanged only when the value actually changes.
    /// </summary>
    private bool _IsUpdateInProgress = false;
    public bool IsUpdateInProgress
    {
      get
      {
        return _IsUpdateInProgress;
      }
      set
      {
        if (value != _IsUpdateInProgress)
        {
          _IsUpdateInProgress = value;
          OnPropertyChanged("IsUpdateInProgress");
        }
      }
    }

    private DelegateCommand _SaveCommand = null;
    public DelegateCommand SaveCommand
    {
      get
      {
        if (_SaveCommand == null)
        {
          _SaveCommand = new DelegateCommand(
            () => SaveChanges(),
            () => HasChanges);
        }
        return _SaveCommand;
      }
    }

    // Command
    private DelegateCommand _CancelCommand = null;
    public DelegateCommand CancelCommand
    {
      get
      {
        if (_CancelCommand == null)
        {
          _CancelCommand = new DelegateCommand(
            () => RejectChanges(),
            () => HasChanges);
        }
        return _CancelCommand;
      }
    }

    /// <summary>
    /// Refresh can always execute; OnRefresh itself ignores calls while a batch is running.
    /// </summary>
    private DelegateCommand _RefreshCommand = null;
    public DelegateCommand RefreshCommand
    {
      get
      {
        if (_RefreshCommand == null)
        {
          _RefreshCommand = new DelegateCommand(
            () => Refresh(),
            () => true);
        }
        return _RefreshCommand;
      }
    }

    /// <summary>
    /// A null Uri is rejected before any context is built.
    /// </summary>
    public DataServiceBasedViewModel(Uri dataServiceUri)
    {
      if (dataServiceUri == null)
      {
        throw new ArgumentNullException("dataServiceUri");
      }

      this.DataServiceUri = dataServiceUri;
      this.RemoteDatabase = (TDataServiceContext)Activator.CreateInstance(typeof(TDataServiceContext), dataServiceUri);
    }

    /// <summary>
    /// Callback for BeginExecuteBatch, run on whatever thread completes the batch. Each response is
    /// routed by its own Error, so one failed query does not stop the rest. An exception from
    /// EndExecuteBatch itself goes to OnCommunicationError. The finally block always clears
    /// IsUpdateInProgress so that the next refresh can start.
    /// </summary>
    private void BatchQueryComplete(IAsyncResult asyncResult)
    {
      try
      {
        var x = this.RemoteDatabase;
        var responses = x.EndExecuteBatch(asyncResult);
        foreach (QueryOperationResponse response in responses)
        {
          if (response.Error != null)
          {
            OnCommunicationError(response.Error);
          }
          else
          {
            OnResponseReceived(response);
          }
        }
      }
      catch (Exception ex)
      {
        OnCommunicationError(ex);
      }
      finally
      {
        IsUpdateInProgress = false;
      }
    }

    /// <summary>
    /// Subclasses add their queries here; the base class adds none.
    /// </summary>
    protected virtual void FillQueryBatch(List<DataServiceRequest> requests)
    {
    }

    /// <summary>
    /// Makes the list hold exactly the items in the response, leaving matching items where they
    /// are. Items missing from the list are appended, then list items absent from the response are
    /// removed, with membership judged by TEntity's Equals. Example: list [A,B] and response [B,C]:
    /// adding C gives [A,B,C], then removing A gives [B,C]. Throws if the query's element type
    /// differs from TEntity.
    /// </summary>
    protected void SynchronizeResponseWithList<TEntity>(QueryOperationResponse response, IList<TEntity> list) where TEntity : class
    {
      if (response == null)
      {
        throw new ArgumentNullException("response");
      }
      if (response.Query.ElementType != typeof(TEntity))
      {
        throw new ArgumentException(string.Format(
          "ElementType of Response {0} not equals Type of DataServiceCollection {1}",
          response.Query.ElementType,
          typeof(TEntity)));
      }

      // Materialized once, so the response is enumerated a single time and can then be searched
      // repeatedly.
      var responseItems = response.Cast<TEntity>().ToList();

      var missingItems = from i in responseItems where false == list.Contains(i) select i;
      foreach (var item in missingItems)
      {
        list.Add(item);
      }

      // ToList takes a snapshot of the items to remove, because removing from the list while
      // enumerating it would throw.
      var obsoleteItems = (from i in list where false == responseItems.Contains(i) select i).ToList();
      foreach (var item in obsoleteItems)
      {
        list.Remove(item);
      }
    }

    protected virtual void OnResponseReceived(QueryOperationResponse response)
    {
    }

    /// <summary>
    /// Raises CommunicationError with the original exception. The loop walks down the
    /// InnerException chain, so the original is saved in exception first.
    /// </summary>
    protected virtual void OnCommunicationError(Exception ex)
    {
      var exception = ex;
      var error = new StringBuilder();
      while (ex != null)
      {
        error.Append(" ");
        error.Append(ex.Message);
        ex = ex.InnerException;
      }

      if (CommunicationError != null)
      {
        CommunicationError(this, new ExceptionEventArgs(exception));
      }
    }

    /// <summary>
    /// Returns false and does nothing if a batch is already running; otherwise returns true.
    /// MergeOption.OverwriteChanges makes the results overwrite the local values of entities that
    /// are already tracked. If starting the batch throws, the flag is cleared before the exception
    /// is rethrown.
    /// </summary>
    protected virtual bool OnRefresh()
    {
      if (false == IsUpdateInProgress)
      {
        IsUpdateInProgress = true;

        var requests = new List<DataServiceRequest>();
        FillQueryBatch(requests);
        if (requests.Count > 0)
        {
          try
          {
            var x = RemoteDatabase;
            x.MergeOption = MergeOption.OverwriteChanges;
            RemoteDatabase.BeginExecuteBatch(BatchQueryComplete, null, requests.ToArray());
          }
          catch (Exception ex)
          {
            IsUpdateInProgress = false;
            throw ex;
          }
        }
        else
        {
          IsUpdateInProgress = false;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Discards local edits by re-running the same query batch with OverwriteChanges, so server
    /// values replace the tracked entities that are returned. Uses the same busy guard and return
    /// values as OnRefresh.
    /// </summary>
    public bool RejectChanges()
    {
      if (false == IsUpdateInProgress)
      {
        IsUpdateInProgress = true;

        var requests = new List<DataServiceRequest>();
        FillQueryBatch(requests);
        if (requests.Count > 0)
        {
          try
          {
            var x = RemoteDatabase;
            x.MergeOption = MergeOption.OverwriteChanges;
            RemoteDatabase.BeginExecuteBatch(BatchQueryComplete, null, requests.ToArray());
          }
          catch (Exception ex)
          {
            IsUpdateInProgress = false;
            throw ex;
          }
        }
        else
        {
          IsUpdateInProgress = false;
        }
        return true;
      }
      return false;
    }

    public bool Refresh()
    {
      return OnRefresh();
    }

    /// <summary>
    /// Sends pending changes synchronously, then asks WPF to requery command states so that Save
    /// and Cancel re-read HasChanges.
    /// </summary>
    public void SaveChanges()
    {
      var x = RemoteDatabase;
      x.SaveChanges();
      CommandManager.InvalidateRequerySuggested();
    }
  }
}
