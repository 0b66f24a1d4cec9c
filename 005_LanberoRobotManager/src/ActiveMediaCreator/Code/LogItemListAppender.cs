/*
 * An appender whose log items collect in a collection that raises change events on the thread that
 * created it.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Code
{
    public class LogItemListAppender : Lanbero.Library.Logging.LogItemListAppender<LogItem>
    {
        public LogItemListAppender()
            : base(new MultiThreadObservableCollection<LogItem>())
        {
        }
    }
}
