/*
 * Runs a DICOM study-root query against each configured station marked as a query target, keeps
 * the results for display, and turns selected studies or parts of them into move jobs. Query does
 * its network work on a thread-pool thread and hands results, cursor changes and failures back to
 * the UI dispatcher. Results keep only studies and series whose modality some source station
 * accepts, and the same predicate is assigned to each study's Filter. Move walks the tri-state
 * selection tree and queues jobs on the shared MoveJobListViewModel, which starts them in the
 * background. The two media commands send the selection to a destination AE title and then clear
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using ClearCanvas.Dicom.Network.Scu;
using MVVMFramework;
using MVVMFramework.Command;
using Lanbero.RobotManager.ActiveMediaCreator.Code;
using Lanbero.RobotManager.ActiveMediaCreator.Dicom;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public class DicomQueryViewModel : NotifyingObject
    {
        #region Ctor
        /// <summary>
        /// Both dependencies are shared with the main window: the configuration supplies AE titles
        /// and stations, and the job manager receives every queued move.
        /// </summary>
        public DicomQueryViewModel(ConfigurationViewModel configuration, MoveJobListViewModel moveJobManager)
        {
            if (configuration == null)
                throw new ArgumentNullException("configuration");
            if (moveJobManager == null)
                throw new ArgumentNullException("moveJobManager");

            Configuration = configuration;
            MoveJobManager = moveJobManager;
            QueryParameters = new QueryParameters();
        }

        /// <summary>
        /// A study passes when any of its modalities is found, case-insensitive and as a substring,
        /// in the accepted list of any of its sources, or when a source has no accepted list.
        /// Example: "CT/PT" gives CT and PT; a source accepting "MR,PT" matches PT, so the result
        /// is true. A study without modalities falls through to the series test below; null is
        /// dropped.
        /// </summary>
        private bool FilterByAcceptedModalities(ItemViewModel item)
        {
            if (item == null)
                return false;
            var studyItem = item as StudyItemViewModel;
            if (studyItem != null && !string.IsNullOrEmpty(studyItem.ModalitiesInStudy))
            {
                // es wird etwas der Art "CT/PT" zurückgeliefert.
                var modalityInStudy = studyItem.ModalitiesInStudy.Split('/', '\\', ',', ';');
                foreach (var modality in modalityInStudy)
                {
                    // The first source without an accepted list ends the search with true,
                    // whatever the remaining sources say.
                    foreach (var source in studyItem.Sources)
                    {
                        if (string.IsNullOrEmpty(source.AcceptedModalities))
                            return true;
                        if (source.AcceptedModalities.ToUpper().Contains(modality.ToUpper()))
                            return true;
                    }
                }                    
                return false;
            }
           
            var seriesItem = item as SeriesItemViewModel;
            if (seriesItem == null)
                return true;
            // A series is matched by its single Modality in the same way; an empty modality, or an
            // item that is neither study nor series, is kept.
            var myModality = seriesItem.Modality;
            if (string.IsNullOrEmpty(myModality))
                return true;

            foreach (var source in item.Sources)
            {
                if (string.IsNullOrEmpty(source.AcceptedModalities))
                    return true;
                if (source.AcceptedModalities.ToUpper().Contains(myModality.ToUpper()))
                    return true;
            }
            return false;
        }

        #endregion

        #region Properites
        public ConfigurationViewModel Configuration { get; set; }
        public MoveJobListViewModel MoveJobManager { get; set; }

        #endregion

        #region Query Command
        /// <summary>
        /// Must be called from the UI thread, since clearing Results rebuilds the bound view.
        /// Failures inside the worker, including an empty station list, are reported through
        /// QueryFailed instead of being thrown to the caller.
        /// </summary>
        public void Query()
        {
            Results = null;
            if (IsQueryRunning)
                throw new InvalidOperationException("A Query is already running.");
            System.Threading.ThreadPool.QueueUserWorkItem(
                (state) =>
                {
                    IsQueryRunning = true;
                    // Mouse.OverrideCursor belongs to the UI thread, so it is set through the
                    // dispatcher; Invoke waits, so the wait cursor is up before the query starts.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                    }));
                    try
                    {
                        var scu = new MultiSourceFindScu();
                        scu.LocalAE = Configuration.LocalAETitle;
                        scu.FallBackCharset = Configuration.FallBackCharset;
                        // ToList fixes the station list for this run, so later changes to the
                        // configuration's list do not affect it.
                        scu.Stations = Configuration.Stations.Where(s => s.IsQueryTarget).ToList();

                        if (scu.Stations.Count < 1)
                            throw new InvalidOperationException("Minimum one Station must be selected as QueryTarget.");

                        // OnQueryFailed is also passed as the failure callback, so the SCU reports
                        // its failures through the same QueryFailed event.
                        var results = scu.QueryStudyRoot(QueryParameters, null, OnQueryFailed);
                        // Set filter for series and instances
                        results.ForEach(i =>
                        {
                            // The predicate handed to each study is the one that also handles
                            // series items.
                            i.Filter = this.FilterByAcceptedModalities;
                        });
                        results = results.FindAll(FilterByAcceptedModalities).ToList();

                        // Created on the UI thread because the Results setter builds a
                        // ListCollectionView, which belongs to the thread that creates it.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            Results = new ObservableCollection<StudyItemViewModel>(results);
                        }));
                    }
                    catch (Exception ex)
                    {
                        // An exception left on this pool thread would end the program.
                        OnQueryFailed(null, ex);
                    }
                    finally
                    {
                        // Cleared before the dispatcher call, so the CanExecute re-query raised
                        // below sees the query as finished.
                        IsQueryRunning = false;
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Mouse.OverrideCursor = null;
                            QueryCommand.RaiseCanExecuteChanged();
                        }));
                    }
                });
        }

        #endregion

        #region Move Command

        /// <summary>
        /// Queues one move job per source station of the item, each inserted at index 0. Before
        /// each insert the list is trimmed to 24 by removing from the end, where the oldest entries
        /// are, skipping running jobs; if only running jobs remain, trimming stops and the list
        /// grows. Example: with 25 jobs and a finished one at the end, that one is removed and the
        /// new job makes 25 again. Every exception, including from the argument checks, is caught
        /// here, so the caller goes on with its next item.
        /// </summary>
        private void TryAddToMoveJobs(ItemViewModel itemToMove,  string destinationAeTitle)
        {
            try
            {
                if (itemToMove == null)
                    throw new ArgumentNullException("Item To move is not specified.");
                if (itemToMove.Sources.Count == 0)
                    throw new ArgumentNullException("No Source(s) specified for item.");
                if (string.IsNullOrEmpty(destinationAeTitle))
                    throw new ArgumentNullException(destinationAeTitle);
                
                foreach (var source in itemToMove.Sources)
                {
                    var job = MoveJobViewModel.Create(Configuration.LocalAETitle, source.AETitle, source.Host, source.Port, destinationAeTitle, itemToMove);
                    while (MoveJobManager.Jobs.Count > 24)
                    {
                        // A running job cannot be removed; the oldest one that is not running goes.
                        var j = MoveJobManager.Jobs.LastOrDefault(x => x.Status != ScuStatus.Running);
                        if (j == null)
                            break;
                        MoveJobManager.Jobs.Remove(j);
                    }
                    MoveJobManager.Jobs.Insert(0, job);
                }
            } 
            catch (Exception e) { }

        }

        /// <summary>
        /// Walks the tri-state selection: true queues the whole item without looking at its
        /// children, null (partly selected) recurses into the children, and false queues nothing.
        /// </summary>
        private void MoveItemOrSubitems(ItemViewModel item, string destinationAETitle)
        {
            if (item.IsSelected == true && item.IsSelected != null) // not indeterminate
            {
                TryAddToMoveJobs(item, destinationAETitle);
                return;
            }

            if (item.IsSelected == null)
            {
                // check sub-ItemViewModels, if we find some, add them
                foreach (var subItem in item.Children)
                {
                    MoveItemOrSubitems(subItem, destinationAETitle);
                }
            }
        }

        /// <summary>
        /// Starts from studies that are fully or partly selected; nothing is queued before a query
        /// has produced Results. A null or empty AE title throws before anything is queued.
        /// </summary>
        public void Move(string destinationAeTitle)
        {
            if (string.IsNullOrEmpty(destinationAeTitle))
                throw new ArgumentNullException(destinationAeTitle);

            if (Results == null)
                return;
           
            var studyAcceptedByStations = Results.Where(i => i.IsSelected == true || i.IsSelected == null).ToList();

            foreach (var st in studyAcceptedByStations)
                MoveItemOrSubitems(st, destinationAeTitle);
        }
        #endregion

        #region order by
        /// <summary>
        /// Each ordering replaces the current sort with one ascending key; the property paths are
        /// resolved on StudyItemViewModel items by the view.
        /// </summary>
        public void OrderByPatientsName()
        {
            ResultsView.SortDescriptions.Clear();
            ResultsView.SortDescriptions.Add(new SortDescription("Patient.PatientsName", ListSortDirection.Ascending));
        }
        public void OrderByPatientId()
        {
            ResultsView.SortDescriptions.Clear();
            ResultsView.SortDescriptions.Add(new SortDescription("Patient.PatientId", ListSortDirection.Ascending));
            
        }
        public void OrderByPatientsBirthdate()
        {
            ResultsView.SortDescriptions.Clear();
            ResultsView.SortDescriptions.Add(new SortDescription("Patient.PatientsBirthDate", ListSortDirection.Ascending));
        }

        public void OrderByStudyDate()
        {
            ResultsView.SortDescriptions.Clear();
            ResultsView.SortDescriptions.Add(new SortDescription("StudyDate", ListSortDirection.Ascending));
        }


        #endregion
        #region Fields/properties

        private bool _IsQueryRunning;
        
        public QueryParameters QueryParameters { get; private set; }

        private ObservableCollection<StudyItemViewModel> _Results;
        /// <summary>
        /// Assigning a different collection replaces ResultsView, which resets sorting to patient
        /// name; assigning null after a collection gives an empty view, so bindings keep a source.
        /// </summary>
        public ObservableCollection<StudyItemViewModel> Results 
        {
            get { return _Results; }
            set
            {
                if (value != _Results)
                {
                    _Results = value;
                    OnPropertyChanged("Results");
                    if (value != null)
                        ResultsView = new ListCollectionView(Results);
                    else
                        ResultsView = new ListCollectionView(new List<StudyItemViewModel>());
                }
            }
        }

        private ListCollectionView _ResultsView;
        /// <summary>
        /// Each new view starts sorted ascending by patient name; the OrderBy methods change only
        /// the current view.
        /// </summary>
        public ListCollectionView ResultsView 
        {
            get { return _ResultsView; }
            private set 
            {
                if (value != _ResultsView)
                {
                    _ResultsView = value;
                    if (value != null)
                    {
                        value.SortDescriptions.Add(new SortDescription("Patient.PatientsName", ListSortDirection.Ascending));
                    }
                    OnPropertyChanged("ResultsView");
                }
            }
        }

        public bool IsQueryRunning
        {
            get { return _IsQueryRunning; }
            private set
            {
                if (value != _IsQueryRunning)
                {
                    _IsQueryRunning = value;
                    OnPropertyChanged("IsQueryRunning");
                }
            }
        }

        #endregion

        #region Events
        public event EventHandler<ExceptionEventArgs> QueryFailed;

        /// <summary>
        /// The handler is copied to a local, so an unsubscribe between the null check and the call
        /// cannot leave a null delegate. It runs asynchronously on the UI dispatcher, so
        /// subscribers may touch UI elements; findScu is null when the worker's own catch block
        /// reports the failure.
        /// </summary>
        protected void OnQueryFailed(MultiSourceFindScu findScu, Exception e)
        {
            EventHandler<ExceptionEventArgs> handler = QueryFailed;
            if (handler != null)
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() => handler(this, new ExceptionEventArgs(findScu, e))));
        }
        #endregion

        #region Commands
        private DelegateCommand _CreatePatientMediaCommand;
        /// <summary>
        /// Created on first access. Moves the selection to the robot manager AE title from the
        /// configuration, then deselects every study, iterating a copy of Results. CanExecute needs
        /// at least one fully or partly selected study.
        /// </summary>
        public DelegateCommand CreatePatientMediaCommand
        {
            get
            {
                if (_CreatePatientMediaCommand == null)
                {
                    _CreatePatientMediaCommand = new DelegateCommand(() =>
                    {
                        Move(Configuration.RobotManagerAETitle);

                        foreach (StudyItemViewModel item in Results.ToList())
                            item.IsSelected = false;


                    },
                    () =>
                    {
                        return Results != null && Results.Any(i => i.IsSelected == true || i.IsSelected == null);
                    });
                    _CreatePatientMediaCommand.DisplayText = "Patienten CD erstellen";

                }
                return _CreatePatientMediaCommand;
            }
        }

        private DelegateCommand _CreateCollectionMediumCommand;
        /// <summary>
        /// Same as CreatePatientMediaCommand, but the destination is the fixed AE title string
        /// "RobotManager3" instead of a configured one.
        /// </summary>
        public DelegateCommand CreateCollectionMediumCommand
        {
            get
            {
                if (_CreateCollectionMediumCommand == null)
                {
                    _CreateCollectionMediumCommand = new DelegateCommand(() =>
                    {                       
                        Move("RobotManager3");

                        var results = Results;
                        foreach (StudyItemViewModel item in results)
                        {
                            item.IsSelected = false;
                        }
                    },
                    () =>
                    {
                        return Results != null && Results.Any(i => (i.IsSelected == true || i.IsSelected == null));
                    });
                    _CreateCollectionMediumCommand.DisplayText = "CD mit mehreren Patienten erstellen";

                }
                return _CreateCollectionMediumCommand;
            }
        }

        private DelegateCommand _QueryCommand;
        /// <summary>
        /// Enabled while no query runs; Query's finally block raises CanExecuteChanged, so the
        /// button comes back once the worker is done. The caption is a localized string.
        /// </summary>
        public DelegateCommand QueryCommand
        {
            get
            {
                if (_QueryCommand == null)
                {
                    _QueryCommand = new DelegateCommand(() =>
                    {
                        Query();
                    },
                    () =>
                    { 
                        return !IsQueryRunning;
                    });
                    _QueryCommand.DisplayText = Code.Globalization.GetLocalizedString("DicomQueryViewQueryButtonText");

                }
                return _QueryCommand;
            }
        }

        #endregion
    }
}
