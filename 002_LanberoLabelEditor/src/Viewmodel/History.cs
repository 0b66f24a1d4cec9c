/*
 * Undo and redo bookkeeping over two bounded HistoryStack instances of item lists. Do records the
 * state before a change and empties redo. Undo and Redo each store the current list on the
 * opposite stack and return the newest snapshot from their own. Each stack's HasEntries change is
 * re-raised as HasUndoEntries or HasRedoEntries for binding.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Lanbero.LabelEditor.Code;

namespace Lanbero.LabelEditor.Viewmodel
{
    public class History : INotifyPropertyChanged
    {
        HistoryStack<DesignerItemViewmodel> UndoStack;
        HistoryStack<DesignerItemViewmodel> RedoStack;

        public History(int maxStackEntries)
        {
            // Both stacks get the same capacity, so each keeps at most maxStackEntries snapshots
            // and drops the oldest past that.
            UndoStack = new HistoryStack<DesignerItemViewmodel>(maxStackEntries);
            UndoStack.PropertyChanged += HistoryStackPropertyChanged;
            RedoStack = new HistoryStack<DesignerItemViewmodel>(maxStackEntries);
            RedoStack.PropertyChanged += HistoryStackPropertyChanged;
        }

        /// <summary>
        /// Both stacks share this handler, so the sender decides which flag is raised.
        /// </summary>
        void HistoryStackPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == UndoStack && e.PropertyName == "HasEntries")
            {
                RaisePropertyChanged("HasUndoEntries");
            }
            if (sender == RedoStack && e.PropertyName == "HasEntries")
            {
                RaisePropertyChanged("HasRedoEntries");
            }
        }

        /// <summary>
        /// Popts an actino from the Undostack and stores the actual configuration on the redo stack
        /// </summary>
        /// <param name="actualCollection">The current diagram, needed for pushing onto the redo stack</param>
        /// <returns>The last entry from the history</returns>
        public List<DesignerItemViewmodel> Undo(List<DesignerItemViewmodel> actualCollection)
        {
            //store in redo stack
            RedoStack.Push(actualCollection);

            // Returns null when the undo stack is empty, but by then the current list has already
            // been pushed onto the redo stack.
            return UndoStack.Pop();
        }

        /// <summary>
        /// Redo function, opposite to the undo-Function
        /// </summary>
        /// <param name="actualCollection">The current diagram, needed for pushing onto the undo stack</param>
        /// <returns>The last entry from the redo stack</returns>
        public List<DesignerItemViewmodel> Redo(List<DesignerItemViewmodel> actualCollection)
        {
            //store in undo stack
            UndoStack.Push(actualCollection);

            // Mirrors Undo: on an empty redo stack it returns null after the current list was
            // added to the undo stack.
            return RedoStack.Pop();
        }

        /// <summary>
        /// Do-function, adds an action to the undo stack and clears the redo stack
        /// </summary>
        /// <param name="oldCollection">The current diagram, needed for pushing onto the undo stack</param>
        public void Do(List<DesignerItemViewmodel> oldCollection)
        {
            UndoStack.Push(oldCollection);
            // A new action makes the redone branch unreachable, so redo is emptied; this raises
            // HasRedoEntries even if redo was already empty.
            RedoStack.ClearStack();
        }

        /// <summary>
        /// clears both stacks
        /// </summary>
        public void Clear()
        {
            UndoStack.ClearStack();
            RedoStack.ClearStack();
        }

        public bool HasUndoEntries
        {
            get { return UndoStack.HasEntries; }
        }
        public bool HasRedoEntries
        {
            get { return RedoStack.HasEntries; }
        }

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
