/*
 * Shared server helpers, none of which call each other. One part formats byte counts in steps of
 * 1024. Another times out when taking a monitor lock, and releases it through Dispose. Another
 * turns a property lambda into an Entity Framework include path. The collection and the two
 * log4net appenders handle calls that may arrive on worker or logging threads. They do this by
 * sending change events back to the creating thread, locking a list's SyncRoot, or invoking
 * through a TextBox's dispatcher.
 */
using ClearCanvas.Dicom;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Objects;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Converts a byte count into a value with the largest fitting unit from GB down to Bytes.
    /// </summary>
    public static class BytesFormater
    {
        public static string FormatBytes(long bytes)
        {
            string[] Suffix = { "GB", "MB", "KB", "Bytes" };

            int i;
            // maxValue starts at 1024^3, the size of one GB, and is divided by 1024 after each
            // suffix, so Suffix[i] always pairs with its unit size. For example, 1536 is below
            // 1024^3 and 1024^2, then meets 1024 and gives 1.5 KB.
            long maxValue = (long)Math.Pow(1024, Suffix.Length - 1);
            for (i = 0; i < Suffix.Length; i++)
            {
                if (bytes >= maxValue)
                {
                    // The format keeps at most two decimals and drops trailing zeros, so 2048
                    // gives "2 KB". The decimal separator comes from the current culture. Because
                    // bytes >= maxValue, the quotient is at least 1.
                    return string.Format("{0:##.##} {1}", decimal.Divide(bytes, maxValue), Suffix[i]);
                }
                maxValue /= 1024;
            }
            // Reached only when bytes is below 1, that is zero or, for the long overload,
            // negative.
            return "0 Bytes";
        }

        /// <summary>
        /// Same steps for unsigned counts, which also covers sizes above long.MaxValue. Anything of
        /// 1024 GB or more is still shown in GB.
        /// </summary>
        public static string FormatBytes(ulong bytes)
        {
            string[] Suffix = { "GB", "MB", "KB", "Bytes" };

            int i;
            ulong maxValue = (ulong)Math.Pow(1024, Suffix.Length - 1);
            for (i = 0; i < Suffix.Length; i++)
            {
                if (bytes >= maxValue)
                {
                    return string.Format("{0:##.##} {1}", decimal.Divide(bytes, maxValue), Suffix[i]);
                }
                maxValue /= 1024;
            }
            return "0 Bytes";
        }
    }
}
namespace Lanbero.RobotManager.Server
{
    /// <summary> 
    /// was eventuell benötigt wird um die Anzeige nachzuführen.
    /// BindingOperations.EnableCollectionSynchronization(placesCollection, lockStatus); ist ab .net 4.5 unterstützt
    /// https://social.msdn.microsoft.com/Forums/vstudio/en-US/8af1a0b3-4da5-437d-b8b5-5dfb2cfb5581/the-calling-thread-cannot-access-this-object-because-a-different-thread-owns-it?forum=wpf
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class MultiThreadObservableCollection<T> : ObservableCollection<T>
    {
        #region Private members

        /// <summary>
        /// Captured once in the constructors. Change events raised from other threads are sent to
        /// this context.
        /// </summary>
        private SynchronizationContext creationSyncContext;
        private Thread creationThread;

        #endregion Private members

        #region ctor

        public MultiThreadObservableCollection()
        {
            InstallSynchronizationContext();
        }

        public MultiThreadObservableCollection(List<T> list)
        :base(list)
        {
            InstallSynchronizationContext();
        }

        #endregion ctor

        #region Merhods

        /// <summary>
        /// Must run in every constructor. It records the constructing thread and its context, which
        /// on a WPF UI thread is the dispatcher's context.
        /// </summary>
        private void InstallSynchronizationContext()
        {
            //Once per collection at construction time, grab the synch provider
            creationSyncContext = SynchronizationContext.Current;
            creationThread = System.Threading.Thread.CurrentThread;

            //In case SynchronizationContext.Current returns null
            if (creationSyncContext == null)
            {
                // The default SynchronizationContext runs Send directly on the calling thread, so
                // events from worker threads then stay on those threads.
                creationSyncContext = new SynchronizationContext();
            }
        }

        /// <summary>
        /// Add, Remove, Clear and the other mutators of the base collection raise their
        /// notifications through here.
        /// </summary>
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // if the event was raised on a non-creation thread, we marshall it back to the creating thread
            if (Thread.CurrentThread == creationThread)
            {
                OnCollectionChangedInternal(e);
            }
            else
            {
                // Send is synchronous, so the modifying thread blocks until every handler has
                // finished on the creation context.
                creationSyncContext.Send(param => OnCollectionChangedInternal(e), null);
            }
        }

        /// <summary>
        /// Raises the event without the thread check. Callers are responsible for being on a
        /// suitable thread.
        /// </summary>
        internal void OnCollectionChangedInternal(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
        }
        #endregion Methods
    }
}
namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Meant for a using block: the constructor acquires the monitor and Dispose releases it.
    /// </summary>
    public class ObjectLock: IDisposable
    {
        #region variables

        private object _ObjectToLock;
        private int _TimeoutInMs;

        #endregion Variables

        #region constructors
        /// <summary>
        /// Standard constructor of the class 'ObjectLock'.
        /// </summary>
        public ObjectLock(object objectToLock)
            : this(objectToLock, 50)
        {
        }

        /// <summary>
        /// The arguments are validated before any lock is attempted, so a bad timeout or null
        /// object never leaves the monitor held.
        /// </summary>
        public ObjectLock(object objectToLock, int timeout)
        {
            if (timeout < 1)
            {
                throw new ArgumentOutOfRangeException("timeout");
            }

            if (objectToLock == null)
            {
                throw new ArgumentNullException("objectToLock");
            }
            _TimeoutInMs = timeout;
            _ObjectToLock = objectToLock;
            // Monitor is reentrant, so a thread that already holds objectToLock succeeds
            // immediately. It must then release the lock once for each acquisition.
            if (! System.Threading.Monitor.TryEnter(objectToLock, TimeSpan.FromMilliseconds(_TimeoutInMs)))
            {
                // Because the throw happens in the constructor, no instance exists and nothing
                // needs disposing.
                throw new TimeoutException(string.Format("Timout ({0}ms) - Failed to obtain lock.", _TimeoutInMs));                
            }
        }

        #endregion constructors

        #region public methods
        /// <summary>
        /// Must be called exactly once, on the thread that acquired the lock. Otherwise
        /// Monitor.Exit throws SynchronizationLockException.
        /// </summary>
        public void Dispose()
        {
            System.Threading.Monitor.Exit(_ObjectToLock);
        }
        #endregion public methods


    }

}
namespace Lanbero.RobotManager.Server
{
    public static class ObjectQueryExtensions
    {
        /// <summary>
        /// Lets callers write query.Include(x =&gt; x.Orders) instead of a string path.
        /// </summary>
        public static ObjectQuery<TSource> Include<TSource, TPropType>(
            this ObjectQuery<TSource> source, 
            Expression<Func<TSource, TPropType>> propertySelector)
        {
            // Only a direct member access is accepted; method calls or other expressions fail
            // here.
            var memberExpression = propertySelector.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new InvalidOperationException("Expression must be a member expression" + propertySelector);
            }
            MemberInfo memberInfo = memberExpression.Member;
            // Only the last member name is used, so x => x.Customer.Orders passes "Orders".
            return source.Include(memberInfo.Name);
        }
    }    
}
namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Appender for including log messages in a list of strings.
    /// </summary>
    public class StringListAppender : AppenderSkeleton
    {
        #region fields

        /// <summary>
        /// Set once in the constructor and never replaced, so subscribers can keep a reference to
        /// it.
        /// </summary>
        private IList<string> _StringList;

        #endregion fields

        #region .ctor

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public StringListAppender()
            : this(new ObservableCollection<string>())
        { }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="stringList">The list that is to receive the changes.</param>
        public StringListAppender(IList<string> stringList)
        {
            if (stringList == null)
            {
                throw new ArgumentNullException("stringList");
            }

            StringList = stringList;

            this.Layout = new SimpleLayout();
        }

        #endregion

        #region methods

        /// <summary>
        /// Appends the specified text to the string list.
        /// </summary>
        /// <param name="text">The text to append.</param>
        private void DoAppend(string text)
        {
            // List<T> and ObservableCollection<T> both implement ICollection. Locking SyncRoot
            // only excludes other code that locks the same SyncRoot.
            var stringListSync = (StringList as ICollection);
            if (stringListSync != null)
            {
                lock (stringListSync.SyncRoot)
                {
                    StringList.Add(text);
                }
            }
            else
            {
                StringList.Add(text);
            }
        }

        /// <summary>
        /// Appends the logging event to the string list.
        /// </summary>
        /// <param name="loggingEvent">The logging event to append.</param>
        protected override void Append(LoggingEvent loggingEvent)
        {
            // The invariant culture keeps formatted log text independent of the machine's regional
            // settings.
            var sw = new StringWriter(CultureInfo.InvariantCulture);

            var stackProperties = log4net.ThreadContext.Stacks["NDC"];

            // If the Layout was removed by configuration, the event's own ToString output is
            // stored instead.
            if (this.Layout != null)
            {
                this.Layout.Format(sw, loggingEvent);
                this.DoAppend(sw.ToString());
            }
            else
            {
                this.DoAppend(loggingEvent.ToString());
            }

            // Copying the delegate first keeps it from becoming null between the check and the
            // call. Subscribers run on the logging thread after the line is already in the list.
            var changed = Changed;
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the list to which the output should be appended.
        /// </summary>
        public IList<string> StringList
        {
            get { return _StringList; }
            private set { _StringList = value; }
        }

        #endregion properties

        #region Events
        public event EventHandler Changed;
        #endregion

    }

}
namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Appender for including log messages in a TextBox.
    /// </summary>
    public class TextBoxAppender : AppenderSkeleton
    {
        #region fields

        /// <summary>
        /// Until a TextBox is assigned, DoAppend returns early and the messages are discarded.
        /// </summary>
        private TextBox _TextBox;

        #endregion fields

        #region .ctor

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public TextBoxAppender()
        {
            this.Layout = new SimpleLayout();
        }

        #endregion

        #region methods

        /// <summary>
        /// Appends the specified text to the actual <see cref="TextBox"/>.
        /// </summary>
        /// <param name="text">The text to append.</param>
        private void DoAppend(string text)
        {
            var textbox = this.TextBox;
            if (textbox == null) return;
            var disp = this.TextBox.Dispatcher;
            // CheckAccess is false on any thread other than the TextBox's UI thread.
            if (!disp.CheckAccess())
            {
                // Invoke is synchronous, so the logging thread waits until the text has been
                // appended on the UI thread.
                disp.Invoke(DispatcherPriority.Normal,
                    new DispatcherOperationCallback((obj) => { textbox.AppendText(text); return null; }),
                    null);
            }
            else
            {
                textbox.AppendText(text);
            }
        }

        /// <summary>
        /// Appends the logging event to the <see cref="TextBox"/>.
        /// </summary>
        /// <param name="loggingEvent">The logging event to append.</param>
        protected override void Append(LoggingEvent loggingEvent)
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);

            // With no Layout nothing is written, unlike StringListAppender, which falls back to
            // ToString.
            if (this.Layout != null)
            {
                this.Layout.Format(sw, loggingEvent);
                this.DoAppend(sw.ToString());
            }

        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the <see cref="TextBox"/> to which the output should be appended.
        /// </summary>
        public TextBox TextBox
        {
            get { return _TextBox; }
            set { _TextBox = value; }
        }

        #endregion properties

    }

}
namespace Lanbero.RobotManager.Server
{
    public static class ThreadExtensions
    {
        /// <summary>
        /// The thread argument must not be null, since thread.Name is read directly.
        /// </summary>
        public static bool IsMainThread(this Thread thread)
        {
            if (thread.Name == null)
                return false;
            else
            {
                // The comparison ignores case through ToLower with the current culture. An unnamed
                // thread always returns false.
                if (thread.Name.ToLower() == "mainthread")
                    return true;
                else
                    return false;
            }
        }
    }

}
