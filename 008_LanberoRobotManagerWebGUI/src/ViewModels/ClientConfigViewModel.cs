/*
 * Loads the clinics and their disc settings from the data service and keeps the edits in the
 * service context until they are saved. At construction, collections are created and bound to the
 * context. A batch of four queries fills them, and each response is merged on the UI thread. After
 * a lookup list arrives, clients that have no value for it get that list's first entry. New
 * clients receive the same defaults when they are added. A change handler on every client keeps
 * only one clinic marked as main. Deletion never removes the main clinic or the last remaining
 * clinic, and save errors are shown to the user instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Lanbero.RobotManager.WebGUI.Code;
using MVVMFramework.Command;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    /// <summary>
    /// This viewModel allows query and editing of all clients and their medium settings over a DataService
    /// </summary>
    public class ClientConfigViewModel : DataServiceBasedViewModel<RobotManagerEntities>
    {
        log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(ClientConfigViewModel));

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientConfigViewModel" /> class.
        /// </summary>
        /// <param name="serviceUri">Service URI</param>
        public ClientConfigViewModel(Uri serviceUri)
            : base(serviceUri)
        {
            // The lookup collections use the same context as the clients, so entities linked
            // through them are tracked together; they stay empty until their batch responses
            // arrive.
            MediaSizeTypes = new DataServiceCollection<MediaSizeType>(RemoteDatabase);
            CoverFormats = new DataServiceCollection<CoverFormat>(RemoteDatabase);
            PasswordPrintoutLabels = new DataServiceCollection<PasswordPrintoutLabel>(RemoteDatabase);

            this.EnvironmentViewModel = EnvironmentViewModel.GetInstance();
            this.EnvironmentViewModel.PropertyChanged += EnvironmentPropertyChanged;

            // Clients is the view the UI binds to, sorted by Name ascending; it reads from and
            // writes into ClientModels.
            ClientModels = new DataServiceCollection<Client>(RemoteDatabase);
            Clients = new ListCollectionView(ClientModels);
            Clients.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            ClientModels.CollectionChanged += ClientModelsChanged;
        }

        public EnvironmentViewModel EnvironmentViewModel { get; private set; }

        /// <summary>
        /// Runs on any environment property change, not only the multi-client flag; until the first
        /// change the list keeps the enum default, Visible.
        /// </summary>
        void EnvironmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ClientListVisibility = this.EnvironmentViewModel.IsMultiClientModeActive ? Visibility.Visible : Visibility.Collapsed;
        }

        private Visibility _ClientListVisibility;
        public Visibility ClientListVisibility
        {
            get
            {
                return _ClientListVisibility;
            }
            set
            {
                if (value != _ClientListVisibility)
                {
                    _ClientListVisibility = value;
                    OnPropertyChanged("ClientListVisibility");
                }
            }
        }

        private DataServiceCollection<Client> ClientModels { get; set; }

        public ListCollectionView Clients { get; private set; }

        public ObservableCollection<MediaSizeType> MediaSizeTypes { get; private set; }

        public ObservableCollection<CoverFormat> CoverFormats { get; private set; }

        public ObservableCollection<PasswordPrintoutLabel> PasswordPrintoutLabels { get; private set; }

        /// <summary>
        /// Runs for every addition to ClientModels, both from loaded responses and from
        /// AddNewClient. Each new client is hooked for the single-main-client rule, and each null
        /// lookup gets the first entry of its list. If a list is still empty, the gap remains until
        /// that list's response fills it.
        /// </summary>
        private void ClientModelsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Verknüpfen der MedienrohlingsGröße, einer neuen Klinik, die auch der 1. Eintrag in der Liste ist.
            var mediaSizeType = MediaSizeTypes.Cast<MediaSizeType>().FirstOrDefault();
            var coverFormats = CoverFormats.Cast<CoverFormat>().FirstOrDefault();
            var passwordPrintoutLabels = PasswordPrintoutLabels.Cast<PasswordPrintoutLabel>().FirstOrDefault();

            if (e.NewItems != null)
            {
                foreach (var newClient in e.NewItems.Cast<Client>())
                {
                    newClient.PropertyChanged += ClientModelPropertyChanged;

                    if (newClient.MediumSizeType == null && mediaSizeType != null)
                    {
                        newClient.MediumSizeType = mediaSizeType;
                    }

                    if (newClient.MediumCover == null && coverFormats != null)
                    {
                        newClient.MediumCover = coverFormats;
                    }

                    if (newClient.MediumPasswordPrintoutLabel == null && passwordPrintoutLabels != null)
                    {
                        newClient.MediumPasswordPrintoutLabel = passwordPrintoutLabels;
                    }

                }
            }
        }

        private void ClientModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var client = sender as Client;

            // When a client becomes main, every other client is switched off. For example, with A
            // as main and B switched on, the loop sets A to false and leaves B alone. Setting A
            // raises this handler again, but A is now false, so nothing repeats. Switching a
            // client off does nothing here.
            if (e.PropertyName == "IsSuperClient" && client.IsSuperClient)
            {
                foreach (var c in ClientModels)
                {
                    var newVal = c == client;
                    if (newVal != c.IsSuperClient)
                    {
                        c.IsSuperClient = newVal;
                    }
                }
            }
        }

        /// <summary>
        /// Handler for when the control is about to request a fresh copy of data
        /// </summary>
        /// <param name="cancelRequest">true to abort refreshing</param>
        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);

            // Keeps any cancellation requested by the base class and adds one based on the server
            // state reported by RobotManagerClient.
            cancelRequest |= RobotManagerClient.IsRunningLocal && RobotManagerClient.IsServerRunning == null || RobotManagerClient.IsServerRunning == false;
        }

        /// <summary>
        /// Fills the batch of requests
        /// </summary>
        /// <param name="requests">query list to fill</param>
        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            // add queries (translated to URI when serialized)
            requests.Add(RemoteDatabase.Clients.Expand(c => c.MediumSizeType).Expand(c => c.MediumCover).Expand(c => c.MediumPasswordPrintoutLabel));
            // Sorting by SizeInMb makes the smallest disc size the first entry, which new clients
            // receive as their default. The two service operations that follow are recognised in
            // OnResponseReceived by their names in the request URI, not by element type.
            requests.Add(RemoteDatabase.MediaSizeTypes.Expand(e => e.AETitles).OrderBy(mst => mst.SizeInMb) as DataServiceQuery);
            requests.Add(RemoteDatabase.CreateQuery<CoverFormat>("GetUpdatedCoverFormats"));
            requests.Add(RemoteDatabase.CreateQuery<PasswordPrintoutLabel>("GetUpdatedPasswordPrintoutLabels").Expand(m => m.Clients));
        }

        /// <summary>
        /// When overridden in a derived class, handles the the response from 
        /// one query in the query batch being completed. This function only gets
        /// executed if the query was sucessful.
        /// </summary>
        /// <param name="response">Query response</param>
        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            if (response.Query.ElementType == typeof(Client))
            {
                // Responses are merged on the UI thread because the collections feed bound views;
                // if nothing is selected yet, the first client becomes current.
                RobotManagerApp.InvokeOnUIThread(() =>
                {
                    AddNewItemsToList(response, ClientModels);

                    if (Clients.CurrentItem == null)
                    {
                        Clients.MoveCurrentToFirst();
                    }
                });
            }
            if (response.Query.ElementType == typeof(MediaSizeType))
            {
                RobotManagerApp.InvokeOnUIThread(() =>
                {
                    AddNewItemsToList(response, MediaSizeTypes);

                    // Clients loaded before the size list get its first, smallest entry here; the
                    // same fill-in runs for covers and labels in the blocks below.
                    var mediaSizeType = MediaSizeTypes.Cast<MediaSizeType>().FirstOrDefault();

                    // Verknüpfen der MedienrohlingsGröße, einer neuen Klinik, die auch der 1. Eintrag in der Liste ist.
                    foreach (var newClient in Clients.Cast<Client>())
                    {
                        if (newClient.MediumSizeType == null && mediaSizeType != null)
                        {
                            newClient.MediumSizeType = MediaSizeTypes.Cast<MediaSizeType>().FirstOrDefault();
                        }
                    }
                });
            }
            if (response.Query.RequestUri.AbsoluteUri.Contains("GetUpdatedCoverFormats"))
            {
                RobotManagerApp.InvokeOnUIThread(() =>
                {
                    SynchronizeWithList(response, CoverFormats, true, true);
                    var coverFormats = CoverFormats.Cast<CoverFormat>().FirstOrDefault();

                    foreach (var newClient in Clients.Cast<Client>())
                    {
                        if (newClient.MediumCover == null && coverFormats != null)
                        {
                            newClient.MediumCover = CoverFormats.Cast<CoverFormat>().FirstOrDefault();
                        }
                    }
                });
            }
            if (response.Query.RequestUri.AbsoluteUri.Contains("GetUpdatedPasswordPrintoutLabels"))
            {
                RobotManagerApp.InvokeOnUIThread(() =>
                {
                    SynchronizeWithList(response, PasswordPrintoutLabels, true, true);
                    var passwordPrintoutLabels = PasswordPrintoutLabels.FirstOrDefault();

                    foreach (var newClient in Clients.Cast<Client>())
                    {
                        if (newClient.MediumPasswordPrintoutLabel == null && passwordPrintoutLabels != null)
                        {
                            // Besides setting the reference, the client is added to the label's
                            // Clients list so both sides of the link agree.
                            newClient.MediumPasswordPrintoutLabel = passwordPrintoutLabels;
                            passwordPrintoutLabels.Clients.Add(newClient);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Saves changes
        /// </summary>
        public override void SaveChanges()
        {
            try
            {
                // Failures are shown in a message box and not rethrown, so a caller cannot tell
                // from this call whether the save succeeded; the request exception is caught first
                // to give it its own title.
                base.SaveChanges();
            }
            catch (DataServiceRequestException ex)
            {
                MessageBox.Show("Error while saving Changes - " + ex.ToString(), "Communication error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while saving Changes - " + ex.ToString(), "Failed to save data", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Adds a new client
        /// </summary>
        public void AddNewClient()
        {
            // AddNew places the item in the view's source, ClientModels, so ClientModelsChanged
            // runs for it as well. The assignments below then fill every field, including the
            // backup settings, with placeholders and the first entry of each lookup list. A new
            // client is never main, so the existing main clinic keeps its status.
            var newItem = Clients.AddNew();
            (newItem as Client).Name = "no name";
            (newItem as Client).ReferringPhysician = "no name"; 
            (newItem as Client).Address = "-"; 
            (newItem as Client).City = "-"; 
            (newItem as Client).CultureInfo = "-"; 
            (newItem as Client).EMail = "-";
            (newItem as Client).Fax = "-"; 
            (newItem as Client).Institute = "-"; 
            (newItem as Client).Phone = "-"; 
            (newItem as Client).PhysiciansName = "no name"; 
            (newItem as Client).PostalCode = "-"; 
            (newItem as Client).TeleRadiology = "-";
            (newItem as Client).UrlWebsite = "-";
            (newItem as Client).IsSuperClient = false;
            (newItem as Client).IsBackupMediumEncrypted = false;
            (newItem as Client).DoBackupMediumVerify = false;
            (newItem as Client).BackupMinFillLevel = 80;
            (newItem as Client).BackupMediumSizeType = MediaSizeTypes.FirstOrDefault();
            (newItem as Client).BackupMediumPriority = 1;
            (newItem as Client).BackupMediumCover = CoverFormats.FirstOrDefault();
            (newItem as Client).BackupMediumPasswordPrintoutLabel = PasswordPrintoutLabels.FirstOrDefault();
            (newItem as Client).MediumSizeType = MediaSizeTypes.FirstOrDefault();
            (newItem as Client).MediumCover = CoverFormats.FirstOrDefault();
            (newItem as Client).MediumPasswordPrintoutLabel = PasswordPrintoutLabels.FirstOrDefault();

            // Makes WPF recheck command availability, for example enabling delete once a second
            // client exists; CommitNew then ends the pending add so the sorted view places the
            // item by name.
            OnPropertyChanged("Clients");
            CommandManager.InvalidateRequerySuggested();
            Clients.CommitNew();
        }

        /// <summary>
        /// Deletes a client
        /// </summary>
        public void DeleteClient()
        {
            try
            {
                // With no current item, the cast yields null and the property access throws; the
                // catch turns that, and any removal error, into the not-deleted message. The main
                // client is never removed.
                var client = (Client)Clients.CurrentItem;
                if (!client.IsSuperClient)
                {
                    Clients.Remove(client);

                    OnPropertyChanged("Clients");
                    CommandManager.InvalidateRequerySuggested();
                    Clients.CommitEdit();
                }
                else if (client.IsSuperClient)
                {
                    MessageBox.Show(Globalization.GetLocalizedString("ConfigClientsListOfClientsIsSuperClient"));
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Globalization.GetLocalizedString("ConfigClientsListOfClientsNotDeleted"));
            }
        }

        private DelegateCommand _AddNewClientCommand;
        public DelegateCommand AddNewClientCommand
        {
            get
            {
                if (_AddNewClientCommand == null)
                {
                    // Commands are created on first access and reused afterwards; adding is always
                    // allowed.
                    _AddNewClientCommand = new DelegateCommand(() =>
                    {
                        AddNewClient();
                    }, () =>
                    { return true; });
                }

                return _AddNewClientCommand;
            }
        }

        private DelegateCommand _DeleteClientCommand;
        public DelegateCommand DeleteClientCommand
        {
            get
            {
                if (_DeleteClientCommand == null)
                {
                    _DeleteClientCommand = new DelegateCommand(() =>
                    {
                        DeleteClient();
                    }, () =>
                    {
                        // Delete is offered only while more than one client exists, so this
                        // command never empties the list.
                        if (Clients.Count > 1)
                        { return true; }
                        else
                        { return false; }
                    });
                }

                return _DeleteClientCommand;
            }
        }
    }
}
