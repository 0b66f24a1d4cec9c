using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using log4net.Appender;
using log4net.Core;

namespace Lanbero.RobotManager.ActiveMediaCreator.Code
{
    public class LogItemListAppender : AppenderSkeleton
    {
        public LogItemListAppender()
        {
            Items = new MultiThreadObservableCollection<LogItem>();
        }

        public ObservableCollection<LogItem> Items { get; private set; }

        private void DoAppend(LogItem item)
        {
            var syncRoot = Items as System.Collections.ICollection;
            if (syncRoot != null)
                lock (syncRoot.SyncRoot)
                {
                        Items.Add(item);
                        while (Items.Count > 1000)
                            Items.RemoveAt(0);
                }
        }

        private void ExtractAssociationInfo(LogItem item, string associationInfo)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // extract association information from a information passed to Logger
            if (!String.IsNullOrEmpty(associationInfo))
            {
                var associationInfoElements = associationInfo.Split(new char[] { ' ', ':', '@' });

                item.CallingAE = associationInfoElements[1];
                item.RemoteIP = associationInfoElements[2];
                item.CalledAE = associationInfoElements[5];
                item.LocalPort = Int32.Parse(associationInfoElements[7]);
            }
        }

        private void ExtractOrderInfo(LogItem item, string orderInfo)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // extract order information from a information passed to Logger
            if (!String.IsNullOrEmpty(orderInfo))
            {
                var orderInfoElements = orderInfo.Split(new char[] { ':' });

                item.OrderIdentifier = orderInfoElements[1];
            }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            if (loggingEvent.MessageObject.ToString().Contains("<Statistic"))
                return;

            if (loggingEvent.MessageObject.ToString().Contains("Exception thrown"))
                return;

            var newItem = new LogItem()
            {
                Level = loggingEvent.Level.Value,
                LoggerName = loggingEvent.LoggerName,
                Message = loggingEvent.MessageObject.ToString(),
                TimeStamp = loggingEvent.TimeStamp,
            };

            ExtractAssociationInfo(newItem, log4net.ThreadContext.Stacks["Association"].ToString());
            ExtractOrderInfo(newItem, log4net.ThreadContext.Stacks["Order"].ToString());
            DoAppend(newItem);
        }
    }
}
