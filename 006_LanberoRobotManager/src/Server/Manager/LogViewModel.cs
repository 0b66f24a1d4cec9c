/*
 * Holds log entries and shows them to a WPF view as a filterable, groupable collection view.
 * LogItem is a data-contract record of one log event, and its numeric Level is mapped to a log4net
 * level name for display. LogViewModel wraps the source ObservableCollection in a
 * ListCollectionView. The view's Filter combines a level threshold with an item predicate, and its
 * grouping follows the selected LogDisplayMode. Changing Threshold refreshes the view, and
 * changing LogDisplayMode replaces the group descriptions. Both raise property-change
 * notifications for bindings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Data;

namespace Lanbero.RobotManager.Server.Manager
{
    /// <summary>
    /// EmitDefaultValue = false leaves null strings, zero ints and a default TimeStamp out of the
    /// serialized form.
    /// </summary>
    [DataContract]
    public class LogItem : Lanbero.Library.Logging.ILogItem
    {
        #region Public Properties
        [DataMember(EmitDefaultValue = false)]
        public DateTime TimeStamp { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Message { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Level { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string CalledAE { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string CallingAE { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string RemoteIP { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int LocalPort { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string OrderIdentifier { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string LoggerName { get; set; }

        /// <summary>
        /// Buckets the raw level from the top down using log4net's level values. Example: 50000 is
        /// below Error (70000) and Warn (60000) but not below Info (40000), so it shows Info's
        /// name. Anything above Error, such as Fatal, shows as Error, and anything below Info shows
        /// as Debug.
        /// </summary>
        public string LevelName
        {
            get
            {
                if (Level >= log4net.Core.Level.Error.Value)
                {
                    return log4net.Core.Level.Error.DisplayName;
                }
                else if (Level >= log4net.Core.Level.Warn.Value)
                {
                    return log4net.Core.Level.Warn.DisplayName;
                }
                else if (Level >= log4net.Core.Level.Info.Value)
                {
                    return log4net.Core.Level.Info.DisplayName;
                }

                return log4net.Core.Level.Debug.DisplayName;
            }
        }
        #endregion

    }

    public class LogViewModel : ModelBase
    {
        #region Construction and Destruction

        /// <summary>
        /// Order matters here. LogItems must exist before Threshold is set, because the Threshold
        /// setter refreshes the view and both filter setters assign LogItems.Filter. ItemsFilter is
        /// set while ThresholdFilter is still null, so the view filters by it alone until the next
        /// line installs the combined predicate.
        /// </summary>
        public LogViewModel(ObservableCollection<LogItem> logItems)
        {
            if (logItems == null)
            {
                throw new ArgumentNullException("logItems");
            }

            SourceLogItems = logItems;

            LogItems = new ListCollectionView(SourceLogItems);
            // log4net's All level has the lowest value, so at first no item is hidden by level.
            Threshold = log4net.Core.Level.All;
            LogDisplayMode = LogDisplayMode.All;
            ItemsFilter = i => true;
            // Reads Threshold each time it runs, so a new threshold only needs a Refresh, not a
            // new predicate.
            ThresholdFilter = i => ((LogItem)i).Level >= Threshold.Value;
        }

        private ObservableCollection<LogItem> SourceLogItems { get; set; }
        #endregion

        #region Filtering Methods
        /// <summary>
        /// Setting either predicate rebuilds LogItems.Filter as the AND of the two, leaving out the
        /// other when it is null. Assigning Filter makes the view apply it again.
        /// </summary>
        private System.Predicate<Object> ThresholdFilter
        {
            get { return _ThresholdFilter; }
            set
            {
                if (ThresholdFilter != value)
                {
                    _ThresholdFilter = value;
                    if (ItemsFilter != null)
                        LogItems.Filter = i => ThresholdFilter(i) && ItemsFilter(i);
                    else
                        LogItems.Filter = i => ThresholdFilter(i);
                }
            }
        }

        private System.Predicate<Object> ItemsFilter
        {
            get
            {
                return _ItemsFilter;
            }

            set
            {
                if (_ItemsFilter != value)
                {
                    _ItemsFilter = value;

                    if (ThresholdFilter != null)
                        LogItems.Filter = i => ThresholdFilter(i) && ItemsFilter(i);
                    else
                        LogItems.Filter = i => ItemsFilter(i);
                }
            }
        }
        #endregion

        #region Public Properties

        public ListCollectionView LogItems
        {
            get;
            private set;
        }

        public log4net.Core.Level Threshold
        {
            get { return _Threshold; }
            set
            {
                if (value != _Threshold)
                {
                    _Threshold = value;
                    base.OnPropertyChanged("Threshold");

                    // The threshold predicate sees the new value only when the view evaluates
                    // items again, which Refresh forces.
                    LogItems.Refresh();
                }
            }
        }

        /// <summary>
        /// Each mode clears the old grouping first and then groups by a LogItem property name. All,
        /// and any value not listed, leave the view ungrouped.
        /// </summary>
        public LogDisplayMode LogDisplayMode
        {
            get { return _LogDisplayMode; }
            set
            {
                if (value != _LogDisplayMode)
                {
                    _LogDisplayMode = value;
                    switch (LogDisplayMode)
                    {
                        case Manager.LogDisplayMode.All:
                            LogItems.GroupDescriptions.Clear();
                            break;

                        case Manager.LogDisplayMode.GroupedByCallingAE:
                            LogItems.GroupDescriptions.Clear();
                            LogItems.GroupDescriptions.Add(new PropertyGroupDescription("CallingAE"));
                            break;

                        case Manager.LogDisplayMode.GroupedbyOrder:
                            LogItems.GroupDescriptions.Clear();
                            LogItems.GroupDescriptions.Add(new PropertyGroupDescription("OrderIdentifier"));
                            break;

                        case Manager.LogDisplayMode.GroupedByAssociaion:
                            LogItems.GroupDescriptions.Clear();
                            throw new NotImplementedException();

                        default:
                            LogItems.GroupDescriptions.Clear();
                            break;

                    }
                    base.OnPropertyChanged("LogDisplayMode");
                }
            }
        }
        #endregion

        #region Fields
        private log4net.Core.Level _Threshold;
        private LogDisplayMode _LogDisplayMode;
        private System.Predicate<Object> _ThresholdFilter;
        private System.Predicate<Object> _ItemsFilter;
    
        #endregion
    }
}
