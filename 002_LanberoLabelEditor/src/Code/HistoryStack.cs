/*
 * Keeps a bounded undo or redo stack of List<T> snapshots, each written as XML to its own
 * MemoryStream by DataContractSerializer, so stored entries share no references with live objects.
 * Push drops the oldest entry when full and appends the new one. Pop deserializes the newest entry
 * into fresh objects and removes it. Every change to the entry list raises HasEntries for
 * listeners such as History.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace Lanbero.LabelEditor.Code
{
    /// <summary>
    /// Implements a memory stack for Undo/Redo-operations on an object,
    /// with max. "maxCount" entries.
    /// It serializes the objects on the stack and does not save runnging references to it.
    /// Usage in LabelEditor: Stores a List of dezrialized Plain old CLR objects (POCOs).
    /// </summary>
    public class HistoryStack<T> : INotifyPropertyChanged where T : class
    {
        #region data

        /// <summary>
        /// The internal memory stack. Stores all serialized actions, and after reaching the last storable action, applies the FIFO method.
        /// </summary>
        List<MemoryStream> Stack;

        #endregion //data

        #region constructor

        /// <summary>
        /// Instatiantes a new HistoryStack-object
        /// creates a memory stream and objects to store the serialized properties in (MaxSize)
        /// </summary>
        /// <param name="maxEntries"></param>
        public HistoryStack(int maxEntries)
        {
            Stack = new List<MemoryStream>();
            MaxEntries = maxEntries;
        }

        #endregion //constructor

        #region methods

        /// <summary>
        /// Gets the newest entry from the stack. Does not remove this entry from the stack.
        /// </summary>
        /// <returns>The newest entry in the history. Returns null if the stack is empty.</returns>
        MemoryStream GetLastStackEntry()
        {
            // Used only by Pop after its own emptiness check, so the null case is not reached from
            // there.
            if (Stack.Count == 0) return null;
            return Stack[Stack.Count - 1];
        }

        /// <summary>
        /// Pushes an object onto the stack, and serializes it with the DataContractSerializer for persistence and performancethen the last Redostack entry.
        /// </summary>
        /// <param name="OldCollection">The list of Objects, which is synchronized for further changes. Should be larger than 1</param>
        public void Push(List<T> OldCollection)
        {
            //Undo List Full, remove first
            if (Stack.Count == MaxEntries) Stack.RemoveAt(0);

            // The known-type list lets the serializer write, and later read, the concrete item
            // subclasses held in a List<T>.
            DataContractSerializer serializer
            = new DataContractSerializer(typeof(List<T>), LabelFileIO.knownTypes);

            MemoryStream result = new MemoryStream();
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;

            // Disposing the writer flushes the XML into the stream; the stream itself stays open
            // because CloseOutput defaults to false.
            using (XmlWriter w = XmlWriter.Create((Stream)result, xmlWriterSettings))
            {
                serializer.WriteObject(w, OldCollection);
            }
            // Rewinds so Pop reads the snapshot from its start.
            result.Position = 0;
            // The newest entry goes at the end. Example: with MaxEntries 3 and entries [s1,s2,s3],
            // pushing s4 removes s1 first, leaving [s2,s3,s4].
            Stack.Add(result);
            RaisePropertyChanged("HasEntries");
        }

        /// <summary>
        /// Deserializes the newest list of the History stack and returns it
        /// </summary>
        public List<T> Pop()
        {
            // An empty stack returns null without raising HasEntries.
            if (Stack.Count == 0) return null;

            DataContractSerializer serializer
            = new DataContractSerializer(typeof(List<T>), LabelFileIO.knownTypes);

            List<T> result;

            XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
            // Raises the array length limit so the reader's default quotas do not reject large
            // snapshots.
            quotas.MaxArrayLength = Int32.MaxValue;
            using (XmlDictionaryReader r = XmlDictionaryReader.CreateTextReader((Stream)GetLastStackEntry(), quotas))
            {
                // The second argument makes ReadObject check the root element name against
                // List<T>; the result is a new list of new items each time.
                result = serializer.ReadObject(r, true) as List<T>;
            }

            //remove the returned action plus clean up memory
            Stack.RemoveAt(Stack.Count - 1);
            RaisePropertyChanged("HasEntries");

            return result;
        }

        /// <summary>
        /// re-initiates the stack (empties it)
        /// </summary>
        public void ClearStack()
        {
            // Raises HasEntries even when the stack was already empty.
            Stack.Clear();
            RaisePropertyChanged("HasEntries");
        }

        #endregion //methods

        #region Properties

        /// <summary>
        /// The maximal count of stored actions
        /// </summary>
        public int MaxEntries { get; private set; }

	    public bool HasEntries
	    {
		    get { return Stack.Count > 0; }
	    }

        #endregion //Properties

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
