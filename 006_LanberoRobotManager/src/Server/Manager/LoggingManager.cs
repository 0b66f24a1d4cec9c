/*
 * Attaches one in-memory appender to the root of the default log4net repository when constructed
 * and exposes what it collects for binding. The LogItems list belongs to the appender, so the
 * display reads it directly. The severity and layout properties change that same appender in place
 * and reapply its options, without rebuilding logging.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Lanbero.RobotManager.Server.Code;
using log4net.Repository.Hierarchy;
using log4net;
using log4net.Layout;
using log4net.Core;

namespace Lanbero.RobotManager.Server.Manager
{
    public class LoggingManager
    {
        private LogItemListAppender LogItemListAppender { get; set; }

        public LoggingManager()
        {
            Initialize();
        }

        private void Initialize()
        {
            LogMessages = new MultiThreadObservableCollection<string>();

            // The appender starts at Level.All, so nothing is filtered until Treshold is set.
            LogItemListAppender = new LogItemListAppender();
            LogItemListAppender.Name = "LogItemListAppender";
            LogItemListAppender.Threshold = Level.All;
            LogItemListAppender.ActivateOptions();
            Hierarchy hierarchy = LogManager.GetRepository() as Hierarchy;
            hierarchy.Root.AddAppender(LogItemListAppender);
            // Marking the hierarchy configured lets log4net accept this setup made in code,
            // without a configuration file.
            hierarchy.Configured = true;
            hierarchy.RaiseConfigurationChanged(EventArgs.Empty);
        }

        public MultiThreadObservableCollection<string> LogMessages { get; private set; }

        public ObservableCollection<LogItem> LogItems
        {
            get { return LogItemListAppender.LogItems; }
        }

        public Level Treshold
        {
            get 
            { 
                return LogItemListAppender.Threshold; 
            }
            set
            {
                LogItemListAppender.Threshold = value;
                // ActivateOptions follows each change so the appender applies the new value.
                LogItemListAppender.ActivateOptions();
            }
        }

        public ILayout Layout
        {
            get
            {
                return LogItemListAppender.Layout;
            }
            set
            {
                LogItemListAppender.Layout = value;
                LogItemListAppender.ActivateOptions();
            }
        }
    }
}
