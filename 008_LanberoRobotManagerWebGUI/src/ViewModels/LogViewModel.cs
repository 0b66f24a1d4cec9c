/*
 * Shows server log items in a view that can be filtered and grouped. Items are fetched
 * incrementally from the data service: FetchNewLogItems asks only for items newer than the latest
 * timestamp seen so far and appends them to an observable list. A ListCollectionView over that
 * list applies the level filter chosen by Threshold, and after OrderViewCommand runs it also
 * groups items by OrderIdentifier. Nothing is fetched until RefreshCommand or FetchNewLogItems is
 * invoked.
 */
using log4net;
using log4net.Core;
using Lanbero.RobotManager.WebGUI.Code;
using MVVMFramework.Command;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Diagnostics;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class LogViewModel : ViewModelBase
    {
        /// <summary>
        /// Threshold is assigned last because its setter installs a filter on LogItems, which must
        /// already exist. Its backing field starts null, so assigning Info always runs the filter
        /// selection. The first fetch uses SQLDateTimeValues.MinValue as its lower bound.
        /// </summary>
        public LogViewModel(Uri serviceUri)
        {
            if (serviceUri == null)
                throw new ArgumentException("serviceUri");

            LogLevels = new List<Level>() { Level.Debug, Level.Info, Level.Warn, Level.Error };
            LogItemsList = new ObservableCollection<Lanbero.RobotManager.Server.Manager.LogItem>();
            LogItems = new ListCollectionView(LogItemsList);

            ServiceUri = serviceUri;
            RemoteData = new RobotManagerEntities(serviceUri);
            LastReceivedTimeStamp = SQLDateTimeValues.MinValue;
            Threshold = Level.Info;
        }

        private void GroupByOders()
        {
            // Clearing first stops repeated commands from stacking duplicate group levels.
            LogItems.GroupDescriptions.Clear();
            LogItems.GroupDescriptions.Add(new PropertyGroupDescription("OrderIdentifier"));
        }

        #region Data fetch

        /// <summary>
        /// A synchronous call on the caller's thread. The timestamp advances to the newest item
        /// received: items at 10:00:01 and 10:00:03 move it to 10:00:03. An empty result leaves it
        /// unchanged, and the Count check also keeps Max from throwing on an empty sequence.
        /// </summary>
        public void FetchNewLogItems()
        {
            var newLogItems = RemoteData.GetNewLogItems(LastReceivedTimeStamp);

            foreach (var item in newLogItems)
            {
                LogItemsList.Add(item);
            }

            if (newLogItems.Count > 0)
            {
                LastReceivedTimeStamp = newLogItems.Max(i => i.TimeStamp);
            }
        }

        #endregion

        #region Data fields

        private ILog Logger = LogManager.GetLogger(typeof(LogViewModel));

        private Uri ServiceUri { get; set; }

        private DateTime LastReceivedTimeStamp { get; set; }

        private RobotManagerEntities RemoteData { get; set; }

        public ListCollectionView LogItems { get; private set; }

        private ObservableCollection<Lanbero.RobotManager.Server.Manager.LogItem> LogItemsList { get; set; }

        public List<Level> LogLevels { get; private set; }

        private Level _Threshold;
        public Level Threshold
        {
            get { return _Threshold; }
            set
            {
                if (value != _Threshold)
                {
                    _Threshold = value;
                    // Picks the predefined filter for the highest band the chosen level reaches.
                    // For example, Warn installs LevelWarnFilter, so Warn and Error items show.
                    // Levels above Error use the Error filter, and any level below Info uses the
                    // Debug filter.
                    if (value >= Level.Error)
                        LogItems.Filter = LevelErrorFilter;
                    else if (value >= Level.Warn)
                        LogItems.Filter = LevelWarnFilter;
                    else if (value >= Level.Info)
                        LogItems.Filter = LevelInfoFilter;
                    else
                        LogItems.Filter = LevelDebugFilter;
                }
            }
        }

        #region Log item level filters

        private Predicate<object> LevelAllFilter = new Predicate<object>(i => true);
        /// <summary>
        /// Each predicate casts the item and compares its integer Level with the log4net level's
        /// Value.
        /// </summary>
        private Predicate<object> LevelDebugFilter = new Predicate<object>(i => (i as Lanbero.RobotManager.Server.Manager.LogItem).Level >= Level.Debug.Value);
        private Predicate<object> LevelInfoFilter = new Predicate<object>(i => (i as Lanbero.RobotManager.Server.Manager.LogItem).Level >= Level.Info.Value);
        private Predicate<object> LevelWarnFilter = new Predicate<object>(i => (i as Lanbero.RobotManager.Server.Manager.LogItem).Level >= Level.Warn.Value);
        private Predicate<object> LevelErrorFilter = new Predicate<object>(i => (i as Lanbero.RobotManager.Server.Manager.LogItem).Level >= Level.Error.Value);

        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Created on first read and reused afterwards; the command can always execute.
        /// </summary>
        private DelegateCommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                    _RefreshCommand = new DelegateCommand(() => { FetchNewLogItems(); }, () => { return true; });
                return _RefreshCommand;
            }
        }

        private DelegateCommand _OrderViewCommand;
        public ICommand OrderViewCommand
        {
            get
            {
                if (_OrderViewCommand == null)
                    _OrderViewCommand = new DelegateCommand(() => { GroupByOders(); }, () => { return true; });
                return _OrderViewCommand;
            }
        }


        #endregion
    }
}
