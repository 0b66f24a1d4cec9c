/*
 * Shows the program's log4net output in the UI. The constructor attaches a list-collecting
 * appender to the root logger of the default repository, so events from every logger land in the
 * appender's Items, and it wraps that list in a view. Threshold then picks one of the level
 * predicates as the view's filter, so hiding and showing entries changes only the view, never what
 * is collected.
 */
using System;
using System.Collections.Generic;
using log4net;
using log4net.Core;
using log4net.Appender;
using MVVMFramework;
using Lanbero.RobotManager.ActiveMediaCreator.Code;
using System.Windows.Data;
using log4net.Layout;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public class LogViewModel : NotifyingObject
    {
        private LogItemListAppender LogItemListAppender { get; set; }
        public List<Level> LogLevels { get; private set; }
        public ListCollectionView Items { get; private set; }
        
        public LogViewModel()
        {            
            // The levels offered for Threshold; a level between them is rounded down by the
            // setter.
            LogLevels = new List<Level>() { Level.Debug, Level.Info, Level.Warn, Level.Error };
            
            LogItemListAppender = new LogItemListAppender();
            LogItemListAppender.Name = "LogItemListAppender";
            // Level.All lets the appender keep every event, so lowering Threshold later also shows
            // entries logged earlier.
            LogItemListAppender.Threshold = Level.All;
            LogItemListAppender.ActivateOptions();
            var rep = log4net.LogManager.GetRepository() as log4net.Repository.Hierarchy.Hierarchy;
            rep.Root.AddAppender(LogItemListAppender);
            // Marks the hierarchy as configured even when no configuration file was loaded, and
            // tells ConfigurationChanged listeners about the added appender.
            rep.Configured = true;            
            rep.RaiseConfigurationChanged(EventArgs.Empty);

            Items = new ListCollectionView(LogItemListAppender.Items);
            // default is info
            Threshold = Level.Info;
        }

        #region Level handling
        System.Predicate<object> LevelAllFilter = new Predicate<object>(delegate(object i)
        {
            return true;
        });
        /// <summary>
        /// Each predicate keeps entries whose numeric level is at or above the named level,
        /// comparing LogItem.Level with Level.Value.
        /// </summary>
        System.Predicate<object> LevelDebugFilter = new Predicate<object>(delegate(object i)
        {
            return (i as LogItem).Level >= Level.Debug.Value;
        });
        System.Predicate<object> LevelInfoFilter = new Predicate<object>(delegate(object i)
        {
            return (i as LogItem).Level >= Level.Info.Value;
        });
        System.Predicate<object> LevelWarnFilter = new Predicate<object>(delegate(object i)
        {
            return (i as LogItem).Level >= Level.Warn.Value;
        });
        System.Predicate<object> LevelErrorFilter = new Predicate<object>(delegate(object i)
        {
            return (i as LogItem).Level >= Level.Error.Value;
        });
        #endregion
        
        #region Level Threshold
        private Level _Threshold;
        public Level Threshold 
        {
            get { return _Threshold; }
            set 
            {
                if (value != _Threshold)
                {
                    _Threshold = value;
                    // Maps any level to the nearest listed one at or below it: Fatal uses the
                    // Error filter, Notice (between Info and Warn) uses the Info filter, and
                    // anything below Info uses the Debug filter.
                    if (value >= Level.Error)
                        Items.Filter = LevelErrorFilter;
                    else
                    if (value >= Level.Warn)
                        Items.Filter = LevelWarnFilter;
                    else
                    if (value >= Level.Info)
                        Items.Filter = LevelInfoFilter;
                    else
                        Items.Filter = LevelDebugFilter;
                }
            }
        }
        #endregion

    }
}
