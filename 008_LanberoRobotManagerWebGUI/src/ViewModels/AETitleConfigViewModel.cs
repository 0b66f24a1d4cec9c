/*
 * Configuration screen for network application titles. It loads clients and titles from the data
 * service and wraps each AETitle entity in an AETitleViewModel, shown through a ListCollectionView
 * that tracks a current item. Refresh results only ever add entities, and this happens on the UI
 * thread; the CollectionChanged handler of the tracked entity collection keeps the wrapper list in
 * step for both adds and removes. New titles take the first client, size type, cover and label as
 * defaults. Client selection visibility follows single-client mode on the shared environment view
 * model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;
using System.Windows.Input;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.WebGUI.Code;
using MVVMFramework.Command;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class AETitleConfigViewModel : DataServiceBasedViewModel<RobotManagerEntities>
    {
        public AETitleConfigViewModel(Uri serviceUri)
            : base(serviceUri)
        {
            EnvironmentViewModel = EnvironmentViewModel.GetInstance();
            EnvironmentViewModel.PropertyChanged += EnvironmentViewModelPropertyChanged;
            PatientMediumTimeouts = new PatienMediumTimoutList();
            BackupMediumTimeouts = new BackupMediumTimoutList();
            CollectionMediumTimeouts = new CollectionMediumTimoutList();

            // Both entity collections are bound to RemoteDatabase, so the context tracks their
            // adds and removes as pending changes for SaveChanges.
            Clients = new DataServiceCollection<Client>(RemoteDatabase);
            AETitleModels = new DataServiceCollection<AETitle>(RemoteDatabase);
            AETitleModels.CollectionChanged += AETitleModelsCollectionChanged;
            AETitleViewModels = new ObservableCollection<AETitleViewModel>();
            // The view is built over the wrappers rather than the entities; CurrentChanging ends
            // editing on the item being left.
            AETitles = new ListCollectionView(AETitleViewModels);
            AETitles.CurrentChanging += CurrentAETitleChanging;
            ClientSelectionControlVisibilty = EnvironmentViewModel.IsSingleClientModeActive
                                                  ? Visibility.Collapsed
                                                  : Visibility.Visible;
        }

        void EnvironmentViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSingleClientModeActive")
            {
                ClientSelectionControlVisibilty = EnvironmentViewModel.IsSingleClientModeActive
                                                      ? Visibility.Collapsed
                                                      : Visibility.Visible;
            }
        }

        #region Synchronize DataService
        private Visibility _ClientSelectionControlVisibilty;
        private DataServiceCollection<AETitle> AETitleModels;
        private ObservableCollection<AETitleViewModel> AETitleViewModels;

        /// <summary>
        /// Keeps AETitleViewModels mirroring AETitleModels: a wrapper is created for each added
        /// entity and dropped for each removed one.
        /// </summary>
        private void AETitleModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (AETitle model in e.NewItems.Cast<AETitle>())
                {
                    // AddNewAETitle adds its wrapper directly, so this check stops a second
                    // wrapper appearing when the same entity later arrives from a refresh.
                    if (!AETitleViewModels.Any(vm => vm.Model == model))
                    {
                        AETitleViewModels.Add(new AETitleViewModel(model));
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (AETitle model in e.OldItems.Cast<AETitle>())
                {
                    var viewCoverFormat = AETitleViewModels.FirstOrDefault(v => v.Model == model);
                    if (viewCoverFormat != null)
                    {
                        AETitleViewModels.Remove(viewCoverFormat);
                    }
                }
            }
            // On the first load nothing is current yet, so the first title becomes selected.
            if (AETitles.CurrentItem == null)
            {
                AETitles.MoveCurrentToFirst();
            }
        }

        private void CurrentAETitleChanging(object sender, CurrentChangingEventArgs e)
        {
            // Raised before the current item moves, so CurrentItem here is still the outgoing
            // title.
            AETitleViewModel item = AETitles.CurrentItem as AETitleViewModel;
            if (item != null)
                item.IsEditing = false;
        }

        public EnvironmentViewModel EnvironmentViewModel { get; private set; }

        public ListCollectionView AETitles { get; private set; }

        public ObservableCollection<Client> Clients { get; private set; }

        public List<TimeoutItem> PatientMediumTimeouts { get; private set; }

        public List<TimeoutItem> BackupMediumTimeouts { get; private set; }

        public List<TimeoutItem> CollectionMediumTimeouts { get; private set; }

        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);
            // Also cancels when running locally and the server is not confirmed running; comparing
            // with != true means an unknown (null) state cancels as well.
            cancelRequest = cancelRequest || (RobotManagerClient.IsRunningLocal && RobotManagerClient.IsServerRunning != true);
        }

        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            requests.Add(RemoteDatabase.Clients);
            // Client and both cover formats are expanded so they arrive with each title in the
            // same request; size types and password labels are not expanded.
            requests.Add(RemoteDatabase.AETitles.Expand(e => e.Client).Expand(e => e.PatientMediumCover).Expand(e => e.CollectionMediumCover));
        }

        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            if (response.Query.ElementType == typeof(Client))
            {
                // Refresh only adds entities, so titles or clients deleted on the server stay in
                // the lists until they are removed here.
                RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList(response, Clients));
            }

            if (response.Query.ElementType == typeof(AETitle))
            {
                RobotManagerApp.InvokeOnUIThread(() => AddNewItemsToList(response, AETitleModels));
            }
        }

        protected override void OnAfterBatchCompleteReceived(DataServiceResponse response)
        {
            base.OnAfterBatchCompleteReceived(response);
            // Dispatcher.Invoke blocks the callback thread until the command requery has run on
            // the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
        }
        #endregion

        public void AddNewAETitle()
        {
            // Reads the already loaded client list; with no clients loaded this is null and the
            // new title starts without a client.
            var defaultClient = Clients.FirstOrDefault();
            var defaultSizeType = RemoteDatabase.MediaSizeTypes.FirstOrDefault();
            var defaultCoverFormat = RemoteDatabase.CoverFormats.FirstOrDefault();
            var defaultPasswordPrintoutLabel = RemoteDatabase.PasswordPrintoutLabels.FirstOrDefault();
            var newModel = new AETitle
                   {
                       Client = defaultClient,
                       AETitleText = "AETITLE",
                       Description = "<Enter Description here>",
                       PatientMediumSizeType = defaultSizeType,
                       CollectionMediumSizeType = defaultSizeType,
                       PatientMediumCover = defaultCoverFormat,
                       CollectionMediumCover = defaultCoverFormat,
                       PatientMediumPasswordPrintoutLabel = defaultPasswordPrintoutLabel,
                       CollectionMediumPasswordPrintoutLabel = defaultPasswordPrintoutLabel
                   };
            // The wrapper is added by hand before the entity joins AETitleModels, so
            // AETitleModelsCollectionChanged finds it and does not add a second one.
            var newViewModel = new AETitleViewModel(newModel);
            AETitleViewModels.Add(newViewModel);
            AETitleModels.Add(newModel);
            // Moving the current item raises CurrentChanging, which clears IsEditing on the
            // previously selected title.
            AETitles.MoveCurrentTo(newViewModel);
            OnNewAETitleAdded(newViewModel);
        }

        public void ReleaseAETitleAssignments()
        {
            // The query runs against the service when enumerated; every title still linked to a
            // client has that link cleared, and the result is saved synchronously.
            IQueryable<AETitle> assignedAETitles = from at in RemoteDatabase.AETitles where at.Client != null select at;
            foreach (AETitle assignedAETitle in assignedAETitles)
            {
                assignedAETitle.Client = null;
            }
            RemoteDatabase.SaveChanges();
        }

        public void DeleteAEtitle(AETitle aeTitle)
        {
            // Removal fires AETitleModelsCollectionChanged, which drops the matching wrapper; the
            // tracked collection turns the removal into a pending delete that is sent on the next
            // save.
            AETitleModels.Remove(aeTitle);
        }

        public event EventHandler<AETitleEventArgs> NewAETitleAdded;

        private void OnNewAETitleAdded(AETitleViewModel aeTitleViewModel)
        {
            var handler = NewAETitleAdded;
            if (handler != null) handler(this, new AETitleEventArgs(aeTitleViewModel));
        }

        #region AddNewAETitle Command

        private DelegateCommand _AddNewAETitleCommand;

        public DelegateCommand AddNewAETitleCommand
        {
            get
            {
                return _AddNewAETitleCommand
                       ?? (_AddNewAETitleCommand =
                           new DelegateCommand(() => AddNewAETitle(), () => true));
            }
        }

        #endregion

        #region DeleteAETitle Command

        private DelegateCommand<AETitle> _DeleteAETitleCommand;

        public DelegateCommand<AETitle> DeleteAETitleCommand
        {
            get
            {
                return _DeleteAETitleCommand
                       ?? (_DeleteAETitleCommand =
                           new DelegateCommand<AETitle>((aeTitle) => DeleteAEtitle(aeTitle), (aeTitle) => true));
            }
        }

        #endregion

        public Visibility ClientSelectionControlVisibilty
        {
            get { return _ClientSelectionControlVisibilty; }
            set
            {
                // PropertyChanged is raised only on a real change, so repeated environment
                // notifications do not cause redundant binding updates.
                if (value != _ClientSelectionControlVisibilty)
                {
                    _ClientSelectionControlVisibilty = value;
                    OnPropertyChanged("ClientSelectionControlVisibilty");
                }
            }
        }
    }
}
