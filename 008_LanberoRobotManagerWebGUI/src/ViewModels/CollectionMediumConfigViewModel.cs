/*
 * Loads AE titles, clients and the media size, cover format and password printout label choices
 * from the data service, and shows only the AE titles of the client currently selected. The
 * constructor wires the shared environment view model and the client view's current-item event.
 * The overrides cancel or build a query batch and merge each typed response into its collection on
 * the UI thread. A change of the selected client replaces the AE title filter, and entering
 * single-client mode moves the selection to the super client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
  /// <summary>
  /// Data service based view model for the collection medium configuration
  /// of the AE titles and their properties.
  /// </summary>
  public class CollectionMediumConfigViewModel : DataServiceBasedViewModel<RobotManagerEntities>
  {
    public CollectionMediumConfigViewModel(Uri dataServiceUri)
      : base(dataServiceUri)
    {
      EnvironmentViewModel = EnvironmentViewModel.GetInstance();
      EnvironmentViewModel.PropertyChanged += EnvironmentPropertyChanged;

      MediaSizeTypes = new DataServiceCollection<MediaSizeType>(RemoteDatabase);
      CoverFormats = new DataServiceCollection<CoverFormat>(RemoteDatabase);
      PasswordPrintoutLabels = new DataServiceCollection<PasswordPrintoutLabel>(RemoteDatabase);
      AETitleModels = new DataServiceCollection<AETitle>(RemoteDatabase);
      // The view wraps the entity collection, so sorting by AETitleText and filtering by client
      // change only what bindings see, not the collection itself.
      AETitles = new ListCollectionView(AETitleModels);
      AETitles.SortDescriptions.Add(new SortDescription("AETitleText", ListSortDirection.Ascending));
      ClientModels = new DataServiceCollection<Client>(RemoteDatabase);
      Clients = new ListCollectionView(ClientModels);
      Clients.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
      // Every change of the selected client, including the automatic ones below, rebuilds the AE
      // title filter.
      Clients.CurrentChanged += CurrentClientChanged;
    }

    private DataServiceCollection<Client> ClientModels { get; set; }

    private ObservableCollection<AETitle> AETitleModels { get; set; }

    public EnvironmentViewModel EnvironmentViewModel
    {
      get;
      private set;
    }

    private void EnvironmentPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsMultiClientModeActive")
      {
        ClientListVisibility = (EnvironmentViewModel.IsMultiClientModeActive) ? Visibility.Visible : Visibility.Collapsed;
      }

      if (e.PropertyName == "IsSingleClientModeActive")
      {
        // Moving the current item raises CurrentChanged and refilters the AE title view, so this
        // runs on the UI thread that owns both views.
        RobotManagerApp.InvokeOnUIThread(() =>
        {
          if (EnvironmentViewModel.IsSingleClientModeActive)
          {
            // focus super client on single client mode
            var superClient = this.ClientModels.FirstOrDefault(c => c.IsSuperClient == true);
            if (superClient != null)
            {
              this.Clients.MoveCurrentTo(superClient);
            }
          }
        });
      }
    }

    private void CurrentClientChanged(object sender, EventArgs e)
    {
      // Assigning a new predicate makes the view re-evaluate every AE title. Clients are compared
      // by reference, so when no client is current, only AE titles whose Client is null are shown.
      this.AETitles.Filter = (object i) =>
                               {
                                 var aeTitle = i as AETitle;
                                 return aeTitle.Client == this.Clients.CurrentItem as Client;
                               };
    }

    /// <summary>
    /// Provides a strongly-typed Logger instance for this class.
    /// </summary>
    private static log4net.ILog Logger { get { return log4net.LogManager.GetLogger(typeof(PatientMediumConfigViewModel)); } }

    private bool ModelModified { get; set; }

    /// <summary>
    /// When overridden in a derived class, indicates whether 
    /// the context should be refreshed.
    /// </summary>
    /// <param name="cancelRequest"></param>
    protected override void OnBeforeRefresh(ref bool cancelRequest)
    {
      base.OnBeforeRefresh(ref cancelRequest);
      // Pending changes are forgotten once a refresh starts.
      this.ModelModified = false;

      // The OR keeps a cancel already set by the base class and adds one more case: running
      // locally while the server is not running.
      cancelRequest |= (RobotManagerClient.IsRunningLocal && RobotManagerClient.IsServerRunning == false);
    }

    /// <summary>
    /// When overridden in a derived class, fills the queries
    /// </summary>
    /// <param name="requests"></param>
    protected override void FillQueryBatch(List<DataServiceRequest> requests)
    {
      // The expansions load each AE title's chosen size, cover, label and client in the same
      // request, so bindings and the client filter need no further round trips.
      requests.Add(RemoteDatabase.AETitles
                  .Expand(e => e.CollectionMediumSizeType)
                  .Expand(e => e.CollectionMediumCover)
                  .Expand(e => e.CollectionMediumPasswordPrintoutLabel)
                  .Expand(e => e.Client));
      requests.Add(RemoteDatabase.Clients
                  .Expand(e => e.AETitles));
      // OrderBy yields a plain query type, so it is cast back to DataServiceQuery. Sizes come
      // smallest first, for example 650 before 4700.
      requests.Add((RemoteDatabase.MediaSizeTypes
                    .Expand(e => e.AETitles)
                    .OrderBy(mst => mst.SizeInMb)) as DataServiceQuery);
      requests.Add(RemoteDatabase.CoverFormats);
      requests.Add(RemoteDatabase.PasswordPrintoutLabels);
      // refresh data for choices:
      requests.Add(RemoteDatabase.CreateQuery<CoverFormat>("GetUpdatedCoverFormats"));
      requests.Add(RemoteDatabase.CreateQuery<PasswordPrintoutLabel>("GetUpdatedPasswordPrintoutLabels"));
    }

    /// <summary>
    /// When overridden in a derived class, called when a query response was received.
    /// </summary>
    /// <param name="response"></param>
    protected override void OnResponseReceived(QueryOperationResponse response)
    {
      // Every response, including the bool ones, reapplies the sort and filter to the AE title
      // view.
      RobotManagerApp.InvokeOnUIThread(() => { this.AETitles.Refresh(); });

      // This test is required, for every update request does NOT return an entity
      if (response.Query.ElementType == typeof(Client))
      {
        RobotManagerApp.InvokeOnUIThread(() =>
        {
          AddNewItemsToList(response, ClientModels);
          // With nothing selected, the first client by name is picked. This raises CurrentChanged,
          // which sets the AE title filter.
          if (this.Clients.CurrentItem == null)
          {
            this.Clients.MoveCurrentToFirst();
          }
        });
      }

      if (response.Query.ElementType == typeof(AETitle))
      {
        RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList(response, AETitleModels));
      }

      if (response.Query.ElementType == typeof(MediaSizeType))
      {
        RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList(response, MediaSizeTypes));
      }
      if (response.Query.ElementType == typeof(CoverFormat))
      {
        RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList(response, CoverFormats));
      }
      if (response.Query.ElementType == typeof(PasswordPrintoutLabel))
      {
        RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList(response, PasswordPrintoutLabels));
      }
    }

    public ListCollectionView Clients
    {
      get;
      private set;
    }

    public DataServiceCollection<MediaSizeType> MediaSizeTypes
    {
      get;
      private set;
    }

    public ListCollectionView AETitles
    {
      get;
      private set;
    }

    public DataServiceCollection<CoverFormat> CoverFormats
    {
      get;
      private set;
    }

    public DataServiceCollection<PasswordPrintoutLabel> PasswordPrintoutLabels
    {
      get;
      private set;
    }

    /// <summary>
    /// The setter raises a change notification only when the value actually differs.
    /// </summary>
    private Visibility _ClientListVisibility;
    public Visibility ClientListVisibility
    {
      get
      {
        return _ClientListVisibility;
      }
      private set
      {
        if (value != _ClientListVisibility)
        {
          _ClientListVisibility = value;
          OnPropertyChanged("ClientListVisibility");
        }
      }
    }
  }
}
