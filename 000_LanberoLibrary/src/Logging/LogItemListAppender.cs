/*
 * A log4net appender that keeps the last 1000 logging events as log items, with the association
 * ("Association" stack) and the order ("Order" stack) of the logging thread. One copy serves the
 * ActiveMediaCreator and the server; each names its own LogItem and the collection to fill.
 */
using System;
using System.Collections.ObjectModel;
using log4net.Appender;
using log4net.Core;

namespace Lanbero.Library.Logging
{
    public interface ILogItem
    {
        DateTime TimeStamp { get; set; }
        string Message { get; set; }
        int Level { get; set; }
        string CalledAE { get; set; }
        string CallingAE { get; set; }
        string RemoteIP { get; set; }
        int LocalPort { get; set; }
        string OrderIdentifier { get; set; }
        string LoggerName { get; set; }
    }

    public class LogItemListAppender<TLogItem> : AppenderSkeleton where TLogItem : ILogItem, new()
    {
        public LogItemListAppender(ObservableCollection<TLogItem> items)
        {
            Items = items;
        }

        public ObservableCollection<TLogItem> Items { get; private set; }

        /// <summary>
        /// Each append and the trim after it run under the collection's SyncRoot, so events logged
        /// on several threads never interleave. The list keeps the newest 1000 items: at 1000,
        /// adding one gives 1001, and index 0 (the oldest) is removed.
        /// </summary>
        private void DoAppend(TLogItem item)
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

        private void ExtractAssociationInfo(TLogItem item, string associationInfo)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // extract association information from a information passed to Logger
            if (!String.IsNullOrEmpty(associationInfo))
            {
                // No empty entries are dropped, so adjacent separators still count as pieces.
                // Pieces 1, 2, 5 and 7 become calling AE, remote IP, called AE and local port.
                // Int32.Parse throws if piece 7 is not a number.
                var associationInfoElements = associationInfo.Split(new char[] { ' ', ':', '@' });

                item.CallingAE = associationInfoElements[1];
                item.RemoteIP = associationInfoElements[2];
                item.CalledAE = associationInfoElements[5];
                item.LocalPort = Int32.Parse(associationInfoElements[7]);
            }
        }

        private void ExtractOrderInfo(TLogItem item, string orderInfo)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // extract order information from a information passed to Logger
            if (!String.IsNullOrEmpty(orderInfo))
            {
                // "Order:42" splits into "Order" and "42", so the identifier is "42". A second
                // colon would cut the identifier off at that colon.
                var orderInfoElements = orderInfo.Split(new char[] { ':' });

                item.OrderIdentifier = orderInfoElements[1];
            }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            // Statistic and exception messages are skipped here and never reach the list.
            if (loggingEvent.MessageObject.ToString().Contains("<Statistic"))
                return;

            if (loggingEvent.MessageObject.ToString().Contains("Exception thrown"))
                return;

            // The item is built through the new() constraint, so the list may hold any ILogItem
            // type with a parameterless constructor.
            var newItem = new TLogItem()
            {
                Level = loggingEvent.Level.Value,
                LoggerName = loggingEvent.LoggerName,
                Message = loggingEvent.MessageObject.ToString(),
                TimeStamp = loggingEvent.TimeStamp,
            };

            // The stacks are read from the thread that logged, because log4net calls Append on
            // that thread.
            ExtractAssociationInfo(newItem, log4net.ThreadContext.Stacks["Association"].ToString());
            ExtractOrderInfo(newItem, log4net.ThreadContext.Stacks["Order"].ToString());
            DoAppend(newItem);
        }
    }
}
