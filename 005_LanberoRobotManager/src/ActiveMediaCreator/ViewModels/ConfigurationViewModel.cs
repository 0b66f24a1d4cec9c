/*
 * Holds the editable configuration: archive stations, local and robot AE titles, date filter, sort
 * order, referring physicians, language and fallback charset. Save copies the state into a
 * UserSettings object and writes it as XML to isolated storage, and Load reads it back and copies
 * it in again. Stations is shown through StationsView, a ListCollectionView whose current item
 * drives removal. A handler on the collection marks the station as query target whenever the list
 * holds exactly one. Setting LanguageSelection switches the localization culture right away.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using MVVMFramework;
using MVVMFramework.Command;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Globalization;
using WPFLocalizeExtension.Engine;


namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public class ConfigurationViewModel : NotifyingObject
    {
        /// <summary>
        /// The name of the settings file in the user's isolated storage. Save and Load both use it.
        /// </summary>
        private const string SettingsFileName = "Settings.xml";

        #region ctor
        /// <summary>
        /// Sets the defaults used until Load runs. Setting LanguageSelection here already switches
        /// the culture to English.
        /// </summary>
        public ConfigurationViewModel()
        {
            LocalAETitle = "NorretecMediaCreator";
            RobotManagerAETitle = "RobotManager3";
            LanguageSelection = "en";
            Stations = new ObservableCollection<StationViewModel>();
            // The handler is attached only to this collection instance.
            Stations.CollectionChanged += StationsCollectionChanged;
            StationsView = new ListCollectionView(Stations);
            StudyDateFilter = StudyDateFilter.All;
            QueryResultSortMode = QueryResultSortMode.SortByPatientsName;
            ReferringPhysicianNames = new ObservableCollection<string>();
        }
        #endregion // ctor

        #region Private Methods
        /// <summary>
        /// Runs on every change. Once exactly one station remains, it becomes the query target.
        /// During LoadFromUserSettings this also marks the first loaded station, and the saved flag
        /// is restored right after the Add.
        /// </summary>
        private void StationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Stations.Count == 1)
            {
                var firstStation = Stations.FirstOrDefault();
                if (firstStation != null) { firstStation.IsQueryTarget = true; }
            }
        }

        /// <summary>
        /// Every change of the names list is reported for the list and for its CSV text.
        /// </summary>
        private void ReferringPhysicianNamesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ReferringPhysicianNames");
            OnPropertyChanged("ReferringPhysicianNamesAsCSV");
        }

        /// <summary>
        /// Lowercases the code and builds a specific culture, so "EN" becomes "en" and then en-US.
        /// A null string throws here.
        /// </summary>
        private void SetCurrentCulture(string languageString)
        {
            LocalizeDictionary.Instance.Culture = CultureInfo.CreateSpecificCulture(languageString.ToLower());            
        }

        /// <summary>
        /// Copies the view models field by field into fresh data-contract objects. The result
        /// shares no references with the live collections.
        /// </summary>
        private UserSettings WriteToUserSettings()
        {
            var userSettings = new UserSettings();
            foreach (var stationVm in Stations)
            {
                var station = new Station();
                station.Description = stationVm.Description;
                station.Host = stationVm.Host;
                station.Port = stationVm.Port;
                station.AETitle = stationVm.AETitle;
                station.IsQueryTarget = stationVm.IsQueryTarget;
                station.AcceptedModalities = stationVm.AcceptedModalities;
                userSettings.Stations.Add(station);
            }
            userSettings.ReferringPhysicianNames.AddRange(ReferringPhysicianNames);
            userSettings.LocalAETitle = LocalAETitle;
            userSettings.LanguageSelection = LanguageSelection;
            userSettings.QueryResultSortMode = QueryResultSortMode;
            userSettings.StudyDateFilter = StudyDateFilter;
            userSettings.RobotManagerAETitle = RobotManagerAETitle;
            userSettings.ModuleKeyText = ModulekeyText;
            userSettings.FallBackCharset = FallBackCharset;

            return userSettings;
        }

        /// <summary>
        /// Replaces the current state with the loaded values. Clearing Stations and adding each one
        /// raises collection events, so the single-station query-target rule applies on the first
        /// Add.
        /// </summary>
        private void LoadFromUserSettings(UserSettings settings)
        {
            if (settings == null) { throw new ArgumentNullException("settings"); }
            Stations.Clear();
            foreach (var station in settings.Stations)
            {
                var stationVm = new StationViewModel();
                stationVm.Description = station.Description;
                stationVm.Host = station.Host;
                stationVm.Port = station.Port;
                stationVm.AETitle = station.AETitle;
                stationVm.AcceptedModalities = station.AcceptedModalities;
                Stations.Add(stationVm);
                stationVm.IsQueryTarget = station.IsQueryTarget;
            }
            // A new collection is created through the private setter instead of refilling the
            // existing one.
            ReferringPhysicianNames = new ObservableCollection<string>(settings.ReferringPhysicianNames);
            LocalAETitle = settings.LocalAETitle;
            QueryResultSortMode = settings.QueryResultSortMode;
            StudyDateFilter = settings.StudyDateFilter;
            RobotManagerAETitle = settings.RobotManagerAETitle;
            // Setting the language here also switches the culture.
            LanguageSelection = settings.LanguageSelection;
            ModulekeyText = settings.ModuleKeyText;
            FallBackCharset = settings.FallBackCharset;
        }
        #endregion // Private Methods

        #region Public Methods
        /// <summary>
        /// FileMode.Create overwrites any previous settings file.
        /// </summary>
        public void Save()
        {
            using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(SettingsFileName, System.IO.FileMode.Create))
            {
                var userSettings = WriteToUserSettings();
                // Load must use the same root type and known types to read what this writes.
                var serializer = new DataContractSerializer(typeof(UserSettings), new List<Type>() { typeof(Station), typeof(string) });
                serializer.WriteObject(fs, userSettings);
            }
        }

        public void Load()
        {
            // FileMode.Open throws if no settings have been saved yet. In that case the current
            // values stay unchanged.
            using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(SettingsFileName, System.IO.FileMode.Open))
            {
                var serializer = new DataContractSerializer(typeof(UserSettings), new List<Type>() { typeof(Station), typeof(string) });
                var userSettings = (UserSettings) serializer.ReadObject(fs);
                LoadFromUserSettings(userSettings);
            }
            // Selects the first station, so removal and editing have a current item after loading.
            StationsView.MoveCurrentToFirst();
        }

        /// <summary>
        /// Adds a station with fixed defaults and makes it current. It is the query target only
        /// when the list was empty.
        /// </summary>
        public StationViewModel AddStation()
        {
            var station = new StationViewModel();
            station.AETitle = "LOCAL";
            station.Description = "Local DICOM Station";
            station.Host = "127.0.0.1";
            station.Port = 104;
            station.ExcludedModalities = string.Empty;
            station.AcceptedModalities = string.Empty;
            station.IsQueryTarget = StationsView.Count == 0;
            Stations.Add(station);
            StationsView.MoveCurrentTo(station);
            return station;
        }

        public void RemoveCurrentStation()
        {
            var currentStation = StationsView.CurrentItem as StationViewModel;
            if (currentStation != null)
            {
                // Removing through the view also removes the item from the Stations collection
                // behind it.
                StationsView.Remove(currentStation);
                // If removal leaves no current item, the first station is selected again.
                if (StationsView.CurrentItem == null)
                {
                    StationsView.MoveCurrentToFirst();
                }
            }
        }
        #endregion // Public Methods

        #region Public Properties
        public string FallBackCharset
        {
            get { return _FallBackCharset; }
            set
            {
                if (value != _FallBackCharset)
                {
                    _FallBackCharset = value;
                    OnPropertyChanged("FallBackCharset");
                }
            }
        }

        /// <summary>
        /// Replacing the collection also rebuilds StationsView over it, and null becomes an empty
        /// view.
        /// </summary>
        public ObservableCollection<StationViewModel> Stations
        {
            get
            {
                if (_Stations == null) { _Stations = new ObservableCollection<StationViewModel>(); }
                return _Stations;
            }
            set
            {
                if (value != _Stations)
                {
                    _Stations = value;
                    if (value != null)
                    {
                        StationsView = new ListCollectionView(value);
                    }
                    else
                    {
                        StationsView = new ListCollectionView(new List<StationViewModel>());
                    }
                    OnPropertyChanged("Stations");
                }
            }
        }

        public StudyDateFilter StudyDateFilter
        {
            get { return _StudyDateFilter; }
            set { if (value != _StudyDateFilter) { _StudyDateFilter = value; OnPropertyChanged("StudyDateFilter"); } }
        }

        public QueryResultSortMode QueryResultSortMode
        {
            get { return _QueryResultSortMode; }
            set { if (value != _QueryResultSortMode) { _QueryResultSortMode = value; OnPropertyChanged("QueryResultSortMode"); } }
        }

        /// <summary>
        /// Collection changes raise notifications for both this property and the CSV text, so views
        /// bound to either stay in sync.
        /// </summary>
        public ObservableCollection<string> ReferringPhysicianNames
        {
            get
            {
                if (_ReferringPhysicianNames == null)
                {
                    _ReferringPhysicianNames = new ObservableCollection<string>();
                    _ReferringPhysicianNames.CollectionChanged += ReferringPhysicianNamesChanged;
                }
                return _ReferringPhysicianNames;
            }
            private set
            {
                if (value != _ReferringPhysicianNames)
                {
                    _ReferringPhysicianNames = value;
                    if (value != null)
                    {
                        value.CollectionChanged += ReferringPhysicianNamesChanged;
                    }
                    OnPropertyChanged("ReferringPhysicianNames");
                    OnPropertyChanged("ReferringPhysicianNamesAsCSV");
                }
            }
        }

        /// <summary>
        /// Joins the names with ';', so ["Dr A","Dr B"] becomes "Dr A;Dr B". Setting "Dr A; Dr B"
        /// clears the list and adds the trimmed "Dr A" and "Dr B". A null or whitespace-only value
        /// just clears it.
        /// </summary>
        public string ReferringPhysicianNamesAsCSV
        {
            get { return String.Join(";", ReferringPhysicianNames.ToArray()); }
            set
            {
                ReferringPhysicianNames.Clear();
                if (!String.IsNullOrWhiteSpace(value))
                {
                    foreach (string s in value.Split(';'))
                    {
                        ReferringPhysicianNames.Add(s.Trim());
                    }
                }
                OnPropertyChanged("ReferringPhysicianNamesAsCSV");
                OnPropertyChanged("ReferringPhysicianNames");
            }
        }

        public string LocalAETitle
        {
            get { return _LocalAETitle; }
            set { if (value != _LocalAETitle) { _LocalAETitle = value; OnPropertyChanged("LocalAETitle"); } }
        }

        public string RobotManagerAETitle
        {
            get { return _RobotManagerAETitle; }
            set { if (value != _RobotManagerAETitle) { _RobotManagerAETitle = value; OnPropertyChanged("RobotManagerAETitle"); } }
        }

        public string ModulekeyText
        {
            get { return _ModulekeyText; }
            set { if (value != _ModulekeyText) { _ModulekeyText = value; OnPropertyChanged("ModulekeyText"); } }
        }

        /// <summary>
        /// A changed value switches the localization culture before observers are notified.
        /// </summary>
        public string LanguageSelection
        {
            get { return _LanguageSelection; }
            set
            {
                if (value != _LanguageSelection)
                {
                    _LanguageSelection = value;
                    SetCurrentCulture(LanguageSelection);
                    OnPropertyChanged("LanguageSelection");
                }
            }
        }

        /// <summary>
        /// Lazily wraps Stations when the Stations setter has not already built a view.
        /// </summary>
        public ListCollectionView StationsView
        {
            get
            {
                if (_StationsView == null)
                {
                    _StationsView = new ListCollectionView(Stations);
                }
                return _StationsView;
            }
            private set
            {
                if (value != _StationsView)
                {
                    _StationsView = value;
                    OnPropertyChanged("StationsView");
                }
            }
        }
        #endregion // Public Properties

        #region Commands
        public DelegateCommand AddStationCommand
        {
            get
            {
                if (_AddStationCommand == null)
                {
                    _AddStationCommand = new DelegateCommand(() => { AddStation(); }, () => { return true; });
                }
                return _AddStationCommand;
            }
        }

        public DelegateCommand RemoveCurrentStationCommand
        {
            get
            {
                if (_RemoveCurrentStationCommand == null)
                {
                    // Can run only while more than one station exists, so this command never
                    // removes the last one.
                    _RemoveCurrentStationCommand = new DelegateCommand(() => { RemoveCurrentStation(); }, () => { return StationsView.Count > 1; });
                }
                return _RemoveCurrentStationCommand;
            }
        }
        #endregion // Commands

        #region Private Members
        private ObservableCollection<StationViewModel> _Stations;
        private StudyDateFilter _StudyDateFilter;
        private QueryResultSortMode _QueryResultSortMode;
        private ObservableCollection<string> _ReferringPhysicianNames;
        private string _LocalAETitle;
        private string _RobotManagerAETitle;
        private string _LanguageSelection;
        private string _ModulekeyText;
        private ListCollectionView _StationsView;
        private DelegateCommand _AddStationCommand;
        private DelegateCommand _RemoveCurrentStationCommand;
        private string _FallBackCharset;
        #endregion // Private Members
    }
}
