/*
 * Loads every order password from the data service into a collection the view can list, and asks
 * the server to reprint a chosen order's password. The base class drives each refresh:
 * OnBeforeRefresh may cancel it, FillQueryBatch adds the password query, and OnResponseReceived
 * merges the results on the UI thread. Printing is a separate asynchronous service call that does
 * not touch the list.
 */
namespace Lanbero.RobotManager.WebGUI.ViewModels
{
  using log4net;
  using System;
  using System.Collections.Generic;
  using System.Data.Services.Client;
  using System.Windows.Data;
  using Lanbero.RobotManager.WebGUI.DataServiceProxy;
  using System.Windows;
  using Code;

  public class PasswordTableViewModel : DataServiceBasedViewModel<RobotManagerEntities>
  {
    private DataServiceCollection<Password> PasswordModels { get; set; }
    public ListCollectionView Passwords { get; private set; }
    private ILog Logger = LogManager.GetLogger(typeof(ClientConfigViewModel));
    
    /// <summary>
    /// The DataServiceCollection is tied to the same context that runs the queries, and the
    /// ListCollectionView wraps it so bound controls follow its changes.
    /// </summary>
    public PasswordTableViewModel(Uri dataServiceUri) : base(dataServiceUri)
    {
        PasswordModels = new DataServiceCollection<Password>(RemoteDatabase);
        Passwords = new ListCollectionView(PasswordModels);
    }

    protected override void OnBeforeRefresh(ref bool cancelRequest)
    {
      base.OnBeforeRefresh(ref cancelRequest);
      // Keeps any cancellation made by the base class, and also skips the refresh when the client
      // runs on the server machine but the server is down.
      cancelRequest = cancelRequest || (RobotManagerClient.IsRunningLocal && RobotManagerClient.IsServerRunning == false);
    }

    protected override void FillQueryBatch(List<DataServiceRequest> requests)
    {
      requests.Add(this.RemoteDatabase.Password);
    }

    protected override void OnResponseReceived(QueryOperationResponse response)
    {
        Type passwordType = typeof(Password);

        // Responses for other element types are ignored here.
        if(response.Query.ElementType == passwordType)
        {
            // The collection backs a bound view, so new items are added on the UI thread rather
            // than on the thread that received the response.
            RobotManagerApp.InvokeOnUIThread(() =>
                {
                    AddNewItemsToList(response, PasswordModels);
                });
        }
    }

    public void PrintQuery(Password password)
    {
        // For an OrderID of 42 this builds the relative URI "PrintPasswordPrintout?orderId=42",
        // which the context resolves against its service root.
        Uri printPasswordUri = new Uri(String.Format("PrintPasswordPrintout?orderId={0}", password.OrderID), UriKind.RelativeOrAbsolute);

        RemoteDatabase.BeginExecute<Boolean>(printPasswordUri, PrintQueryRequestComplete, null);
    }

    public void PrintQueryRequestComplete(IAsyncResult result)
    {
        try
        {
            // The Boolean the server returns is read but not used, and the catch keeps any
            // exception inside this callback.
            RemoteDatabase.EndExecute<Boolean>(result);
        }
        catch (Exception ex)
        {
            Logger.Error("Password printout request failed.", ex);
        }
    }
  }
}
