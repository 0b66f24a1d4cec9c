using System.Collections.ObjectModel;
using Lanbero.RobotManager.Server.Manager;

namespace Lanbero.RobotManager.Server.Code
{
    /// <summary>
    /// The server's in-memory log (LoggingManager), which the data service hands to the clients.
    /// </summary>
    public class LogItemListAppender : Lanbero.Library.Logging.LogItemListAppender<LogItem>
    {
        public LogItemListAppender()
            : base(new MultiThreadObservableCollection<LogItem>())
        {
        }

        public ObservableCollection<LogItem> LogItems
        {
            get { return Items; }
        }
    }
}
