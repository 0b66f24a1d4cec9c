/*
 * Loads and edits the backup medium settings: per-client cover, password printout label and media
 * size, plus a global flag for one shared backup medium. The constructor creates collections on
 * the inherited RemoteDatabase context. FillQueryBatch queues one batch of queries, and
 * OnResponseReceived routes each response by element type into the matching collection. The flag
 * lives in the Values table: it is read after the Values response and written back through
 * SetValue whenever the property changes. Together with the environment's single-client mode, it
 * decides which selectors are visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using System.Data.Services.Client;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;
using log4net;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    /// <summary>
    /// The fixed choices offered through FillLevels, ascending from 60 to 95; every instance gets
    /// the same six values.
    /// </summary>
    public class BackupMediumFillLevels : List<Int32>
    {
        public BackupMediumFillLevels()
        {
            Add(60);
            Add(70);
            Add(80);
            Add(85);
            Add(90);
            Add(95);
        }
    }

    public class BackupMediumConfigViewModel : DataServiceBasedViewModel<RobotManagerEntities>
    {
        #region public methods

        public BackupMediumConfigViewModel(Uri dataServiceUri)
            : base(dataServiceUri)
        {
            // The handler recomputes both visibilities on every environment property change, not
            // only on client-mode changes.
            EnvironmentViewModel = EnvironmentViewModel.GetInstance();
            EnvironmentViewModel.PropertyChanged += new PropertyChangedEventHandler(EnvironmentPropertyChanged);
            EnvironmentPropertyChanged(this, null);

            FillLevels = new BackupMediumFillLevels();

            // Collections created with the context are tracked by it, so edits made through
            // bindings become pending changes on RemoteDatabase.
            MediaSizeTypes = new DataServiceCollection<MediaSizeType>(RemoteDatabase);
            CoverFormats = new DataServiceCollection<CoverFormat>(RemoteDatabase);
            PasswordPrintoutLabels = new DataServiceCollection<PasswordPrintoutLabel>(RemoteDatabase);
            Values = new DataServiceCollection<Values>(RemoteDatabase);

            ClientModels = new DataServiceCollection<Client>(RemoteDatabase);

            // Clients is the view the UI works with, sorted by Name; ClientModels stays private
            // and is filled only from responses.
            Clients = new ListCollectionView(ClientModels);
            Clients.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        void EnvironmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ClientListVisibility = GetClientListVisibility(EnvironmentViewModel.IsSingleClientModeActive, UseOneBackupMediumForAllClients);
            BackupTypeSelectorVisibility = EnvironmentViewModel.IsSingleClientModeActive ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Single-client mode always collapses the client list; otherwise the list is Visible only
        /// while separate media per client are used. Example: multi-client mode with
        /// UseOneBackupMediumForAllClients false gives Visible, and with true gives Collapsed.
        /// </summary>
        private Visibility GetClientListVisibility(Boolean IsSingleClientMode, Boolean UseOneBackupMedium)
        {
            if (EnvironmentViewModel.IsSingleClientModeActive)
            {
                return Visibility.Collapsed;
            }
            return(!UseOneBackupMediumForAllClients) ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Skips a refresh unless the server is known to be running: IsServerRunning null or false
        /// both set cancelRequest, and |= keeps any cancellation the base already made.
        /// </summary>
        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);
            cancelRequest |= (RobotManagerClient.IsServerRunning ?? false) == false;
        }

        /// <summary>
        /// All requests go into one batch. Clients arrive with their AE titles, backup cover, label
        /// and size type expanded, so the selectors find the related entities without extra
        /// queries; media sizes arrive ordered by SizeInMb.
        /// </summary>
        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            // Load all Client-Databases (= backup categories) including all properties
            requests.Add(
                RemoteDatabase.Clients
                .Expand(e => e.AETitles)
                .Expand(e => e.BackupMediumCover)
                .Expand(e => e.BackupMediumPasswordPrintoutLabel)
                .Expand(e => e.BackupMediumSizeType)
                );

            // Load media sizes including some childs
            requests.Add(
                RemoteDatabase.MediaSizeTypes
                    .Expand(e => e.AETitles)
                    .OrderBy(mst => mst.SizeInMb) as DataServiceRequest
                    );

            // Load the cover formats
            requests.Add(RemoteDatabase.CoverFormats);

            // Load the password printout labels
            requests.Add(RemoteDatabase.PasswordPrintoutLabels);

            // Load the (generic) values
            requests.Add(RemoteDatabase.Values);

            // Call stored procedures
            requests.Add(RemoteDatabase.CreateQuery<CoverFormat>("GetUpdatedCoverFormats"));
            // The two service operations refresh the server's template lists and return them, so
            // their responses join the same lists as the queries above.
            requests.Add(RemoteDatabase.CreateQuery<PasswordPrintoutLabel>("GetUpdatedPasswordPrintoutLabels"));
        }

        /// <summary>
        /// Each response is matched by its query's element type. Updates to the bound collections
        /// are marshalled to the UI thread, while the Values branch runs on the calling thread.
        /// </summary>
        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            if (response.Query.ElementType == typeof(Client))
            {
                RobotManagerApp.InvokeOnUIThread(() =>
                {
                    // refresh the list of sub view models
                    AddNewItemsToList<Client>(response, ClientModels);

                    // After the first client response, the first client in Name order becomes
                    // current; an existing selection is kept on later refreshes.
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

            if (response.Query.ElementType == typeof(CoverFormat))
            {
                RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList<CoverFormat>(response, CoverFormats));
            }

            if (response.Query.ElementType == typeof(PasswordPrintoutLabel))
            {
                RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList<PasswordPrintoutLabel>(response, PasswordPrintoutLabels));
            }

            if (response.Query.ElementType == typeof(Values))
            {
                AddNewItemsToList<Values>(response, Values);
                // The stored value must be exactly "1" to give true. Going through the setter
                // writes back via SetValue only if the value differs from the cached one,
                // recomputes ClientListVisibility and, for true, may move the selection.
                UseOneBackupMediumForAllClients = (RemoteDatabase.GetValue("UseOneBackupMediumForAllClients") == "1");
            }
        }

        #endregion

        #region properties

        private static ILog Logger = log4net.LogManager.GetLogger(typeof(PatientMediumConfigViewModel));

        public EnvironmentViewModel EnvironmentViewModel { get; private set; }
        public DataServiceCollection<MediaSizeType> MediaSizeTypes { get; private set; }
        public DataServiceCollection<CoverFormat> CoverFormats { get; private set; }
        public DataServiceCollection<PasswordPrintoutLabel> PasswordPrintoutLabels { get; private set; }
        public ListCollectionView Clients { get; private set; }
        DataServiceCollection<Client> ClientModels { get; set; }
        DataServiceCollection<Values> Values { get; set; }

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

        public BackupMediumFillLevels FillLevels { get; private set; }

        private Boolean _UseSeparateBackupMediumForEachClient;

        private Boolean _UseOneBackupMediumForAllClients;
        public Boolean UseOneBackupMediumForAllClients
        {
            get
            {
                return _UseOneBackupMediumForAllClients;
            }
            // A change is written to the Values table at once as "1" or "0", then notified, then
            // ClientListVisibility is recomputed. Switching to one shared medium moves the current
            // client to the one with IsSuperClient true, if there is one; switching back leaves
            // the selection where it is.
            set
            {
                if (value != _UseOneBackupMediumForAllClients)
                {
                    _UseOneBackupMediumForAllClients = value;
                    RemoteDatabase.SetValue("UseOneBackupMediumForAllClients", (value ? "1" : "0"));
                    OnPropertyChanged("UseOneBackupMediumForAllClients");
                    ClientListVisibility = GetClientListVisibility(EnvironmentViewModel.IsSingleClientModeActive, value);

                    if (value == true)
                    {
                        Client ClientModel = ClientModels.FirstOrDefault(c => c.IsSuperClient == true);
                        if (ClientModel != null) Clients.MoveCurrentTo(ClientModel);
                    }
                }
            }
        }

        private Visibility _BackupTypeSelectorVisibility;
        /// <summary>
        /// Set from EnvironmentPropertyChanged: Collapsed in single-client mode, otherwise Visible.
        /// </summary>
        public Visibility BackupTypeSelectorVisibility
        {
            get
            {
                return _BackupTypeSelectorVisibility;
            }
            set
            {
                if (value != _BackupTypeSelectorVisibility)
                {
                    _BackupTypeSelectorVisibility = value;
                    OnPropertyChanged("BackupTypeSelectorVisibility");
                }
            }
        }

        #endregion
    }
}
