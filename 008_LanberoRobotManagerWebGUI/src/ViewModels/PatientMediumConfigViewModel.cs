/*
 * Loads the settings data for patient media in one batched query and merges each typed response
 * into its collection on the UI thread. Clients and AE titles are shown through sorted
 * ListCollectionView wrappers. The current client drives the filter on the AE titles view, so
 * changing the selection changes which AE titles are listed. Changes in the environment's client
 * mode show or hide the client list, and in single-client mode they move the selection to the
 * super client.
 */
namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Services.Client;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using DataServiceProxy;

    /// <summary>
    /// ViewModel to edit patient medium settings.
    /// </summary>
    public class PatientMediumConfigViewModel : DataServiceBasedViewModel<RobotManagerEntities>
    {
        /// <summary>
        /// Gets or sets the clients.
        /// </summary>
        /// <value>The clients view.</value>
        public ListCollectionView Clients { get; private set; }


        /// <summary>
        /// Gets or sets the client models.
        /// </summary>
        /// <value>The client models.</value>
        private DataServiceCollection<Client> ClientModels { get; set; }


        /// <summary>
        /// Gets or sets the AE titles.
        /// </summary>
        /// <value>The AE titles.</value>
        public ListCollectionView AETitles { get; private set; }


        /// <summary>
        /// Gets or sets the AE title models.
        /// </summary>
        /// <value>The AE title models.</value>
        private ObservableCollection<AETitle> AETitleModels { get; set; }


        /// <summary>
        /// Gets or sets the media size types.
        /// </summary>
        /// <value>The media size types.</value>
        public ObservableCollection<MediaSizeType> MediaSizeTypes { get; private set; }


        /// <summary>
        /// Gets or sets the cover formats.
        /// </summary>
        /// <value>The cover formats.</value>
        public ObservableCollection<CoverFormat> CoverFormats { get; private set; }


        /// <summary>
        /// Gets or sets the password printout labels.
        /// </summary>
        /// <value>The password printout labels.</value>
        public ObservableCollection<PasswordPrintoutLabel> PasswordPrintoutLabels { get; private set; }


        private static ILog Logger = LogManager.GetLogger(typeof(PatientMediumConfigViewModel));

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientMediumConfigViewModel"/> class.
        /// </summary>
        /// <param name="dataServiceUri">The data service URI.</param>
        public PatientMediumConfigViewModel(Uri dataServiceUri)
            : base(dataServiceUri)
        {
            EnvironmentViewModel = EnvironmentViewModel.GetInstance();
            EnvironmentViewModel.PropertyChanged += EnvironmentPropertyChanged;

            // These collections are bound to the RemoteDatabase context, so the context tracks
            // edits to the loaded entities. DataServiceCollection derives from
            // ObservableCollection, which is why they fit the public property types.
            MediaSizeTypes = new DataServiceCollection<MediaSizeType>(RemoteDatabase);
            CoverFormats = new DataServiceCollection<CoverFormat>(RemoteDatabase);
            PasswordPrintoutLabels = new DataServiceCollection<PasswordPrintoutLabel>(RemoteDatabase);

            AETitleModels = new DataServiceCollection<AETitle>(RemoteDatabase);
            // The view adds sorting by AETitleText and, later, filtering by client on top of the
            // underlying collection without reordering or removing items from it.
            AETitles = new ListCollectionView(AETitleModels);
            AETitles.SortDescriptions.Add(new SortDescription("AETitleText", ListSortDirection.Ascending));

            ClientModels = new DataServiceCollection<Client>(RemoteDatabase);
            Clients = new ListCollectionView(ClientModels);
            Clients.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            // Until a client becomes current, this handler has not run and AETitles has no filter,
            // so every loaded AE title is listed.
            Clients.CurrentChanged += CurrentClientChanged;
        }


        public EnvironmentViewModel EnvironmentViewModel { get; private set; }


        /// <summary>
        /// Defaults to Visible, the zero value of Visibility, so the client list shows until the
        /// environment reports a multi-client mode change.
        /// </summary>
        private Visibility _ClientListVisibility;
        /// <summary>
        /// Gets the client list visibility.
        /// </summary>
        /// <value>The visibility.</value>
        public Visibility ClientListVisibility
        {
            get
            {
                return _ClientListVisibility;
            }
            private set
            {
                // Setting the same value again raises no PropertyChanged event.
                if (value != _ClientListVisibility)
                {
                    _ClientListVisibility = value;
                    OnPropertyChanged("ClientListVisibility");
                }
            }
        }


        /// <summary>
        /// Handles the PropertyChanged event of the Environment control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        void EnvironmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The two checks are independent, not else-if, so a single notification can only ever
            // match one of them by name.
            if (e.PropertyName == "IsMultiClientModeActive")
            {
                ClientListVisibility = EnvironmentViewModel.IsMultiClientModeActive ?
                                       Visibility.Visible : Visibility.Collapsed;
            }

            if (e.PropertyName == "IsSingleClientModeActive"
                && EnvironmentViewModel.IsSingleClientModeActive)
            {
                // Takes the first super client in collection order. If none is loaded yet, the
                // current selection is left unchanged. MoveCurrentTo raises CurrentChanged, which
                // refilters AETitles.
                Client superClient = ClientModels.FirstOrDefault(c => c.IsSuperClient);
                if (superClient != null)
                {
                    Clients.MoveCurrentTo(superClient);
                }
            }
        }


        /// <summary>
        /// Filters the AE titles by the current client.
        /// </summary>
        private void CurrentClientChanged(object sender, EventArgs e)
        {
            // The lambda reads Clients.CurrentItem each time it is evaluated and compares
            // references. If no client is current, only AE titles whose Client is null pass.
            // Assigning Filter refreshes the view at once.
            AETitles.Filter = i => (i as AETitle).Client == Clients.CurrentItem as Client;
        }


        /// <summary>
        /// Called when refresh is triggered.
        /// </summary>
        /// <param name="cancelRequest">if set to <c>true</c> [cancel request].</param>
        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);

            // The |= keeps a cancellation already set by the base class. The refresh is also
            // cancelled when running locally and IsServerRunning is anything other than true.
            cancelRequest |= RobotManagerClient.IsRunningLocal && RobotManagerClient.IsServerRunning != true;
        }


        /// <summary>
        /// Fills the query batch.
        /// </summary>
        /// <param name="requests">The requests.</param>
        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            // AE titles are expanded with their Client because the filter compares that navigation
            // property. Without it, the property would be empty and every title would be hidden.
            requests.Add(RemoteDatabase.Clients.Expand(e => e.AETitles));
            requests.Add(RemoteDatabase.AETitles.Expand(e => e.PatientMediumSizeType)
                                                .Expand(e => e.PatientMediumCover)
                                                .Expand(e => e.PatientMediumPasswordPrintoutLabel)
                                                .Expand(e => e.Client));

            // OrderBy yields an IQueryable, and the cast makes it fit the DataServiceRequest list.
            // Size types arrive smallest first by SizeInMb.
            requests.Add((RemoteDatabase.MediaSizeTypes.Expand(e => e.AETitles)).OrderBy(mst => mst.SizeInMb) as DataServiceQuery);
            requests.Add(RemoteDatabase.CoverFormats);
            requests.Add(RemoteDatabase.PasswordPrintoutLabels);

            // These service operations return bool. No branch in OnResponseReceived matches that
            // element type, so their results are not stored here.
            requests.Add(RemoteDatabase.CreateQuery<CoverFormat>("GetUpdatedCoverFormats"));
            requests.Add(RemoteDatabase.CreateQuery<PasswordPrintoutLabel>("GetUpdatedPasswordPrintoutLabels"));
        }


        /// <summary>
        /// Called when [response received].
        /// </summary>
        /// <param name="response">The response.</param>
        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            // Runs for every response, whatever its type, so the client filter is evaluated again
            // once AE titles or clients arrive in any order.
            RobotManagerApp.InvokeOnUIThread(() => AETitles.Refresh());

            // Each merge runs on the UI thread because these collections back WPF-bound views.
            if (response.Query.ElementType == typeof(Client))
            {
                RobotManagerApp.InvokeOnUIThread(() =>
                {
                    AddNewItemsToList<Client>(response, ClientModels);

                    // A refresh keeps the user's existing selection. On the first load, the first
                    // client in Name order becomes current, which applies the AE title filter.
                    if (Clients.CurrentItem == null)
                    {
                        Clients.MoveCurrentToFirst();
                    }
                });
            }

            if (response.Query.ElementType == typeof(MediaSizeType))
            {
                RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList<MediaSizeType>(response, MediaSizeTypes));
            }

            if (response.Query.ElementType == typeof(AETitle))
            {
                RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList<AETitle>(response, AETitleModels));
            }

            if (response.Query.ElementType == typeof(CoverFormat))
            {
                RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList<CoverFormat>(response, CoverFormats));
            }

            if (response.Query.ElementType == typeof(PasswordPrintoutLabel))
            {
                RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList<PasswordPrintoutLabel>(response, PasswordPrintoutLabels));
            }
        }
    }
}
