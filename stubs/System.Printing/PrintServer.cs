/*
 * Stand-in for the Windows print system (System.Printing, part of WPF), which Mono lacks: the members
 * the server's start calls (LocalPrinters.Refresh). It is put beside the server only for runs under
 * Mono; the machine has no print queues that this system could report, so it reports none. On
 * Windows the real assembly loads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Printing
{
    public enum EnumeratedPrintQueueTypes
    {
        Connections = 16,
        Local = 64,
    }

    public class PrintSystemObject : IDisposable
    {
        public string Name { get; protected set; }

        public void Dispose()
        {
        }
    }

    public class PrintQueue : PrintSystemObject
    {
    }

    public class PrintSystemObjects : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class PrintQueueCollection : PrintSystemObjects, IEnumerable<PrintQueue>
    {
        private readonly List<PrintQueue> queues = new List<PrintQueue>();

        public IEnumerator<PrintQueue> GetEnumerator()
        {
            return queues.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class PrintServer : PrintSystemObject
    {
        public PrintQueueCollection GetPrintQueues(EnumeratedPrintQueueTypes[] enumerationFlag)
        {
            return new PrintQueueCollection();
        }
    }
}
