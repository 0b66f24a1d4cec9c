/*
 * Keeps the set of elements placed on a label canvas and all edits made to them. Elements enter
 * through the Add methods, which give each a fresh id and, in design mode, a stacking slot and the
 * selection. Once an element is in the collection, the CollectionChanged handler subscribes to its
 * property changes and history requests, and it unsubscribes when the element leaves. The
 * selection, z-order and alignment commands work on the items whose IsSelected is set: they push a
 * snapshot to the bounded history first, then rewrite ZIndex, X or Y. Undo and redo swap the whole
 * collection for a list returned by the history, every change sets IsChanged, and UsingMode, fixed
 * in the constructor, turns off history pushes and design-time placement while loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Lanbero.LabelEditor.Viewmodel
{
    /// <summary>
    /// States the using mode: Loading existing or designing new designer
    /// </summary>
    public enum ViewmodelUsingMode
    {
        /// <summary>
        /// In LoadingMode items are added as given, with no stacking, selection or history push;
        /// DesignMode adds full placement and the undo history.
        /// </summary>
        LoadingMode = 0,
        DesignMode = 1,
        /// <summary>Rendering for output (ExternalLabel): items are added as in LoadingMode.</summary>
        RenderMode = 2
    }

    /// <summary>
    /// Viewmodel of the design canvas
    /// </summary>
    public class DesignerCanvasViewmodel : INotifyPropertyChanged, IDisposable
    {
        #region Fields

        /// <summary>
        /// Maximum undo/redo steps
        /// </summary>
        private const int UndoRedoStackSize = 10;

        /// <summary>
        /// Collection of viewmodel that are on the design canvas
        /// </summary>
        private ObservableCollection<DesignerItemViewmodel> _DesignerItemViewmodels = new ObservableCollection<DesignerItemViewmodel>();

        /// <summary>
        /// unqiue id counter
        /// </summary>
        private int DesignerItemViewmodelsIdCounter = 0;

        /// <summary>
        /// Holds the medium that the label is based on
        /// </summary>
        private object _MediumObject = null;

        /// <summary>
        /// Currently selected item (viewmodel)
        /// </summary>
        private DesignerItemViewmodel _SelectedItem = null;

        /// <summary>
        /// List of all available properties
        /// </summary>
        private ObservableCollection<PropertyItem> _PropertyItems;

        /// <summary>
        /// List of all not-used (free) properties
        /// </summary>
        private ListCollectionView _NotUsedPropertyItems;

        /// <summary>
        /// List of all available table-properties
        /// </summary>
        private ObservableCollection<PropertyTableItem> _PropertyTableItems;

        /// <summary>
        /// List of all not-used (free) table-properties
        /// </summary>
        private ListCollectionView _NotUsedPropertyTableItems; // for not used items only

        /// <summary>
        /// If something is changed this property is true
        /// </summary>
        private bool _IsChanged = false;

        /// <summary>
        /// History stack
        /// </summary>
        private History History;

        /// <summary>
        /// True while a z-order move renumbers several items. The move pushed one history entry
        /// before, and the pushes of the items' ZIndex setters are left out, so one undo restores
        /// the whole order.
        /// </summary>
        private bool _IsMovingZOrder = false;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerCanvasViewmodel"/> class.
        /// </summary>
        /// <param name="propertyItemsList">The property items list.</param>
        /// <param name="propertyTableItemsList">The property table items list.</param>
        /// <param name="mode">Loading existing or designing new</param>
        public DesignerCanvasViewmodel(IEnumerable<PropertyItem> propertyItemsList, IEnumerable<PropertyTableItem> propertyTableItemsList, ViewmodelUsingMode mode)
        {

            // Both lists are required. They are copied into new observable collections, so later
            // changes to the caller's sequences are not seen here.
            if (propertyItemsList == null)
            {
                throw new ArgumentNullException("propertyItemsList");
            }
            if (propertyTableItemsList == null)
            {
                throw new ArgumentNullException("propertyTableItemsList");
            }
            _IsChanged = false;

            _PropertyItems = new ObservableCollection<PropertyItem>(propertyItemsList);

            _PropertyTableItems = new ObservableCollection<PropertyTableItem>(propertyTableItemsList);

            // The two views wrap the collections above and show only entries whose IsUsed is
            // false; the add methods set IsUsed when they bind an entry to a new element.
            _NotUsedPropertyItems = new ListCollectionView(_PropertyItems);
            _NotUsedPropertyItems.Filter = (i => (!((PropertyItem)i).IsUsed));

            _NotUsedPropertyTableItems = new ListCollectionView(_PropertyTableItems);
            _NotUsedPropertyTableItems.Filter = (i => (!((PropertyTableItem)i).IsUsed));

            History = new History(UndoRedoStackSize);
            // The handler is attached last, so nothing done during construction marks the canvas
            // as changed. From here on, every add or remove keeps item subscriptions in step and
            // sets IsChanged.
            _DesignerItemViewmodels.CollectionChanged += DesignerItemViewmodelsChanged;
            // The mode is fixed here because the setter is private, so an instance never switches
            // between loading and designing.
            UsingMode = mode;
        }

        /// <summary>
        /// Events when a viewmodel is added or removed to the design canvas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DesignerItemViewmodelsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {

            // NewItems and OldItems are null for actions that do not carry them, such as the Reset
            // raised by Clear, which is why LoadExistingViewmodelList unsubscribes by hand before
            // clearing.
            if (e.NewItems != null)
            {
                foreach (DesignerItemViewmodel item in e.NewItems.Cast<DesignerItemViewmodel>())
                {
                    item.PropertyChanged += DesignerItemPropertyChanged;
                    item.DoHistoryPush += DesignerItemDoHistoryPush;
                }
            }

            if (e.OldItems != null)
            {
                foreach (DesignerItemViewmodel item in e.OldItems.Cast<DesignerItemViewmodel>())
                {
                    item.PropertyChanged -= DesignerItemPropertyChanged;
                    item.DoHistoryPush -= DesignerItemDoHistoryPush;
                }
            }
            // Any add, remove or reset counts as an unsaved change, including the ones made by
            // undo and redo.
            IsChanged = true;
        }

        /// <summary>
        /// Events when some property on a viewmodel is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DesignerItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Selecting an item makes it the SelectedItem. Deselecting clears SelectedItem
                // only when it was this item, so another item's selection survives. With several
                // items selected, SelectedItem is the one that became selected last.
                case "IsSelected":
                    DesignerItemViewmodel item = sender as DesignerItemViewmodel;
                    if (item.IsSelected)
                    {
                        SelectedItem = item;
                    }
                    else
                    {
                        if (SelectedItem == item)
                            SelectedItem = null;
                    }
                    break;
                // A ZIndex change only raises UpdateZOrder. The z-order methods below change
                // several items in a row, so the event fires once per changed item.
                case "ZIndex":
                    OnUpdateZOrder();       
                    break;
                // A dynamic text or table given another field (property tool bar) frees the old
                // one and takes the new one.
                case "PropertyType":
                    UpdateUsedProperties();
                    break;
            }
            // Every item property change, selection included, marks the canvas as changed.
            IsChanged = true;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Available properties
        /// </summary>
        public ObservableCollection<PropertyItem> PropertyItems
        {
            get
            {
                return _PropertyItems;
            }
        }

        /// <summary>
        /// Available table-properties
        /// </summary>
        public ObservableCollection<PropertyTableItem> PropertyTableItems
        {
            get
            {
                return _PropertyTableItems;
            }
        }

        /// <summary>
        /// Available, not-used (free), properties
        /// </summary>
        public ListCollectionView NotUsedPropertyItems
        {
            get
            {
                return _NotUsedPropertyItems;
            }
        }

        /// <summary>
        /// Available, not-used (free), table-properties
        /// </summary>
        public ListCollectionView NotUsedPropertyTableItems
        {
            get
            {
                return _NotUsedPropertyTableItems;
            }
        }

        #endregion
        #region History Handling

        /// <summary>
        /// Checks if the Undo-Command is executable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CanExecuteUndoCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both checks only read the history and never change it.
            e.CanExecute = History.HasUndoEntries;
        }

        /// <summary>
        /// Checks if the Redo-Command is executable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CanExecuteRedoCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = History.HasRedoEntries;
        }

        /// <summary>
        /// DoHistory event was received from a viewmodel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DesignerItemDoHistoryPush(object sender, EventArgs e)
        {
            // Items ask for a snapshot before they change themselves, so an undo returns to the
            // state before that change; in loading mode HistoryDo does nothing.
            if (!_IsMovingZOrder)
                HistoryDo();
        }

        /// <summary>
        /// Command for undo handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UndoCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The current item list is passed in so the history can keep it for the opposite
            // direction, and the returned list then replaces the canvas contents.
            LoadExistingViewmodelList(History.Undo(_DesignerItemViewmodels.ToList()));
        }

        /// <summary>
        /// Command for redo handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RedoCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Mirrors the undo handler in the other direction.
            LoadExistingViewmodelList(History.Redo(_DesignerItemViewmodels.ToList()));
        }

        /// <summary>
        /// Front-Load a viewmodel list (viewmodels will be replaced by the viewmodels from the given list)
        /// </summary>
        /// <param name="existingVM"></param>
        private void LoadExistingViewmodelList(List<DesignerItemViewmodel> existingVM)
        {
            // Clear raises a Reset whose OldItems is null, so the change handler would not detach
            // these items. The loop detaches them first, so replaced items no longer drive
            // selection, z-order or history.
            foreach (DesignerItemViewmodel item in _DesignerItemViewmodels)
            {
                item.PropertyChanged -= DesignerItemPropertyChanged;
                item.DoHistoryPush -= DesignerItemDoHistoryPush;
            }
            _DesignerItemViewmodels.Clear();
            // Re-adding in ascending ZIndex keeps the collection order matching the stacking
            // order. AddLoadedItem renumbers each id and the change handler subscribes each item
            // again. No history push happens here. The restored copies take the fields and tables
            // of the lists again (as a loaded label does), so the tool bar shows them.
            foreach (DesignerItemViewmodel item in existingVM.OrderBy(v => v.ZIndex))
            {
                DynamicTextLabelViewmodel text = item as DynamicTextLabelViewmodel;
                if (text != null && text.PropertyType != null)
                    text.PropertyType = _PropertyItems.FirstOrDefault(i => i.PropertyName == text.PropertyType.PropertyName);
                DynamicTableViewmodel table = item as DynamicTableViewmodel;
                if (table != null && table.PropertyType != null)
                    table.PropertyType = _PropertyTableItems.FirstOrDefault(i => i.PropertyName == table.PropertyType.PropertyName);
                AddLoadedItem(item);
            }
            // Undoing an add or a delete changes which fields and tables are on the canvas.
            UpdateUsedProperties();
            // The selection follows to the restored copies, so the tool bar edits what is on the canvas.
            SelectedItem = _DesignerItemViewmodels.LastOrDefault(i => i.IsSelected);
        }

        /// <summary>
        /// Perform a history push (current state of all viewmodels will be pushed to the history)
        /// </summary>
        public void HistoryDo()
        {
            // Snapshots are taken only in design mode. ToList hands the history its own list of
            // the current item references, so later adds and removes in the collection do not
            // alter that list.
            if (UsingMode == ViewmodelUsingMode.DesignMode)
            {
                History.Do(_DesignerItemViewmodels.ToList());
            }
        }
        #endregion

        #region Selection

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public DesignerItemViewmodel SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                // Assigning the item that is already selected raises no notification.
                if (value != _SelectedItem)
                {
                    _SelectedItem = value;
                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>
        /// Checks if only one item is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CanExecuteGeneralSingleSelectionCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Counts the selected items on every query and is enabled when exactly one is
            // selected.
            e.CanExecute = (_DesignerItemViewmodels.Where(i => i.IsSelected).Count() == 1);
        }

        /// <summary>
        /// Checks if more than one item is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CanExecuteMultipleSelectionCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled for two or more selected items, matching the at-least-two rule of the
            // arrange handlers.
            e.CanExecute = (_DesignerItemViewmodels.Where(i => i.IsSelected).Count() > 1);
        }

        #endregion

        #region Deleting

        /// <summary>
        /// Handles delete command to delete CURRENTLY SELECTED ITEMS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeleteCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The snapshot is taken before any removal so undo brings the deleted items back.
            HistoryDo();
            // After a removal the following items shift down by one, so the index is stepped back
            // to test the same slot again. Example: with A and B selected and C not, A goes at
            // index 0, B then sits at 0 and goes too, and C at 0 is kept.
            for (int i = 0; i < _DesignerItemViewmodels.Count; i++)
            {
                if (_DesignerItemViewmodels.ElementAt(i).IsSelected)
                {
                    DeleteItemSecure(_DesignerItemViewmodels.ElementAt(i));
                    i -= 1;
                }
            }
            SelectedItem = null;
            // The fields and tables of deleted dynamic items are offered again.
            UpdateUsedProperties();
            // Notifies listeners of the whole collection property besides the per-item
            // CollectionChanged events.
            OnPropertyChanged("DesignerItemViewmodels");
        }

        /// <summary>
        /// Marks each field and table as used when a dynamic item on the canvas shows it, and as
        /// free otherwise. Items are matched by PropertyName, because an item restored by undo or
        /// redo holds a copy of its field.
        /// </summary>
        private void UpdateUsedProperties()
        {
            foreach (PropertyItem field in _PropertyItems)
                field.IsUsed = _DesignerItemViewmodels.OfType<DynamicTextLabelViewmodel>().Any(i => i.PropertyType != null && i.PropertyType.PropertyName == field.PropertyName);
            foreach (PropertyTableItem table in _PropertyTableItems)
                table.IsUsed = _DesignerItemViewmodels.OfType<DynamicTableViewmodel>().Any(i => i.PropertyType != null && i.PropertyType.PropertyName == table.PropertyName);
        }

        /// <summary>
        /// Delets the viewmodel item with the given id
        /// </summary>
        /// <param name="itemViewmodelId"></param>
        public void DeleteItemWithId(int itemViewmodelId)
        {
            // Matches on id, which SetCorrectItemID keeps unique. Unlike deletion by command, this
            // path pushes no history and disposes no image.
            for (int i = 0; i < _DesignerItemViewmodels.Count; i++)
            {
                DesignerItemViewmodel item = _DesignerItemViewmodels.ElementAt(i);
                if (item.Id == itemViewmodelId)
                {
                    _DesignerItemViewmodels.Remove(_DesignerItemViewmodels.ElementAt(i));
                }
            }
            SelectedItem = null;
        }

        /// <summary>
        /// Clear the viewmodel list (removes all viewmodels)
        /// </summary>
        public void ClearViewmodelList()
        {
            // Each pass deletes the item at index 0: i drops to -1 and the increment returns it to
            // 0, until the collection is empty.
            for (int i = 0; i < _DesignerItemViewmodels.Count; i++)
            {
                DeleteItemSecure(_DesignerItemViewmodels[i]);
                i -= 1;
            }
            SelectedItem = null;
            // History and the id counter are reset as well, so the next added item gets id 1 and
            // undo cannot reach items from before the clear.
            _DesignerItemViewmodels.Clear();
            History.Clear();
            DesignerItemViewmodelsIdCounter = 0;
        }

        /// <summary>
        /// Deletes the viewmodel item, disposes its image and unregisters its events
        /// </summary>
        /// <param name="item"></param>
        private void DeleteItemSecure(DesignerItemViewmodel item)
        {
            // Image items release their image before they leave the canvas.
            if (item is ImageItemViewmodel)
            {
                (item as ImageItemViewmodel).Image.Dispose();
            }
            //unregister event subscriptions
            item.PropertyChanged -= DesignerItemPropertyChanged;
            // The change handler detaches these handlers again on removal; detaching a handler
            // that is no longer attached does nothing.
            item.DoHistoryPush -= DesignerItemDoHistoryPush;
            //remove from the list
            _DesignerItemViewmodels.Remove(item);
            // SelectedItem is cleared on every deletion, whether or not this item was the selected
            // one.
            SelectedItem = null;
        }

        #endregion

        #region Z-Ordering

        /// <summary>
        /// Event when z-ordering should be updated 
        /// </summary>
        public event EventHandler UpdateZOrder;

        /// <summary>
        /// Checks if Z-ORdering is available for the currently selected item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CanExecuteZOrderChangeCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when exactly one item is both selected and allows its z-index to change.
            e.CanExecute = (_DesignerItemViewmodels.Where(i => i.IsSelected).Where( i => i.IsZIndexChangeable).Count() == 1);
        }

        /// <summary>
        /// Raise the update Z Order event 
        /// </summary>
        protected void OnUpdateZOrder()
        {
            // Raised with empty EventArgs whenever an item reports a ZIndex change; it names no
            // item, so listeners must read the ZIndex values themselves.
            if (UpdateZOrder != null)
                UpdateZOrder(this, new EventArgs());
        }

        /// <summary>
        /// Get the next free Z-ORder index
        /// </summary>
        /// <returns>Next free Z-ORder-Index</returns>
        public int GetNextZIndex()
        {
            // Returns one more than the highest ZIndex present, or 0 for an empty canvas. Example:
            // for ZIndex values 0, 2 and 1, maxZ becomes 1 after the first item and 3 after the
            // second; the third is lower, so 3 is returned.
            int maxZ = 0;
            foreach (DesignerItemViewmodel item in _DesignerItemViewmodels)
            {
                if ((item.ZIndex == maxZ) || (item.ZIndex > maxZ))
                {
                    maxZ = item.ZIndex + 1;
                }
            }
            return maxZ;
        }

        /// <summary>
        /// Command for Z-Ordering/MoveTionFront. Moves the selected viewmodel(s) to the front.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MoveToFrontCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The snapshot is pushed before the single-selection check, so a push happens even
            // when nothing moves.
            HistoryDo();
            _IsMovingZOrder = true;
            //should not execute this command when the canvas is empty
            IEnumerable<DesignerItemViewmodel> itemList = _DesignerItemViewmodels.Where(i => i.IsSelected);
            // Only a lone selected item is moved. Count re-evaluates the lazy Where over the
            // current collection.
            if (itemList.Count() == 1)
            {
                foreach (DesignerItemViewmodel item in itemList)
                {
                    MoveToFront(item);
                }
            }
            _IsMovingZOrder = false;
        }

        /// <summary>
        /// Does the actual operations for the move to front command
        /// </summary>
        /// <param name="item"></param>
        public void MoveToFront(DesignerItemViewmodel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("element");
            }

            if (!_DesignerItemViewmodels.Contains(item))
            {
                throw new ArgumentException("Must be an element of the _DesignerItemViewmodels.", "item");
            }

            // The background keeps its place at the bottom; the front, back, forward and backward
            // moves all return early for it.
            if (item is BackgroundImageViewmodel)
                return; // never front

            // The top slot is read before the shift, while the item still counts. Example: with Z
            // 0, 1, 2, 3 and the item at 1, maxZ is 3, the items at 2 and 3 drop to 1 and 2, and
            // the item takes 3, leaving the range without gaps.
            int maxZ = GetNextZIndex() - 1;
            foreach (DesignerItemViewmodel child in _DesignerItemViewmodels)
            {
                if (child.ZIndex > item.ZIndex)
                {
                    child.ZIndex -= 1;
                }
            }
            item.ZIndex = maxZ;
            IsChanged = true;
        }

        /// <summary>
        /// Command for Z-Ordering/MoveTionBack. Moves the selected viewmodel(s) to the back.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MoveToBackCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            HistoryDo();
            _IsMovingZOrder = true;
            // Counts the selected items so the move runs only when exactly one is selected.
            int selectedCount = 0;
            foreach (DesignerItemViewmodel item in _DesignerItemViewmodels)
            {
                if (item.IsSelected)
                {
                    selectedCount++;
                }
            }
            if (selectedCount == 1)
            {
                foreach (DesignerItemViewmodel item in _DesignerItemViewmodels)
                {
                    if (item.IsSelected)
                    {
                        MoveToBack(item);
                    }
                }
            }
            _IsMovingZOrder = false;
        }

        /// <summary>
        /// Does the actual operations for the move to back command
        /// </summary>
        /// <param name="item"></param>
        public void MoveToBack(DesignerItemViewmodel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("element");
            }

            if (!_DesignerItemViewmodels.Contains(item))
            {
                throw new ArgumentException("Must be an element of the _DesignerItemViewmodels.", "item");
            }

            if (item is BackgroundImageViewmodel)
                return; // never back

            int bottomZ = _DesignerItemViewmodels.Any(i => i is BackgroundImageViewmodel) ? 1 : 0;
            // first, increment the Z value of every element below the provided element
            foreach (DesignerItemViewmodel child in _DesignerItemViewmodels)
            {
                // Example: with Z 0, 1, 2, 3 and the item at 2, the items at 0 and 1 rise to 1 and
                // 2. The item then takes 0, so the indexes stay 0 to 3 without gaps or duplicates.
                if (child.ZIndex < item.ZIndex && !(child is BackgroundImageViewmodel))
                {
                    child.ZIndex += 1;
                }
            }
            // after, put the provided element to the back
            item.ZIndex = bottomZ;
            IsChanged = true;
        }

        /// <summary>
        /// Command for Z-Ordering/MoveTionForward. Moves the selected viewmodel(s) one move forward.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MoveForwardCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            HistoryDo();
            _IsMovingZOrder = true;
            // As with moving to the back, the move runs only for exactly one selected item.
            int selectedCount = 0;
            foreach (DesignerItemViewmodel item in _DesignerItemViewmodels)
            {
                if (item.IsSelected == true)
                {
                    selectedCount++;
                }
            }
            if (selectedCount == 1)
            {
                foreach (DesignerItemViewmodel item in _DesignerItemViewmodels)
                {
                    if (item.IsSelected)
                    {
                        MoveForward(item);
                    }
                }
            }
            _IsMovingZOrder = false;
        }

        /// <summary>
        /// Does the actual operations for the move-forward command
        /// </summary>
        /// <param name="item"></param>
        public void MoveForward(DesignerItemViewmodel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("element");
            }

            if (!_DesignerItemViewmodels.Contains(item))
            {
                throw new ArgumentException("Must be an element of the _DesignerItemViewmodels.", "item");
            }


            if (item is BackgroundImageViewmodel)
                return; // never move

            // This is the highest ZIndex in use; an item already there is not raised further.
            int nextZ = GetNextZIndex() - 1;
            if (item.ZIndex != nextZ)
            {
                item.ZIndex += 1;
            }
            // The item now shares its new ZIndex with the one it passed, which drops by one, so
            // the two swap. Example: an item at 1 among 0 to 3 goes to 2, and the old 2 goes to 1.
            // At the top no other item shares the index and the loop changes nothing.
            foreach (DesignerItemViewmodel child in _DesignerItemViewmodels)
            {
                // skip past items which are already ordered
                if (child.ZIndex == item.ZIndex && child != item)
                {
                    child.ZIndex -= 1;
                }
            }
            IsChanged = true;
        }

        /// <summary>
        /// Command for Z-Ordering/MoveTionBackward. Moves the selected viewmodel(s) one move backward
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MoveBackwardCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            HistoryDo();
            _IsMovingZOrder = true;
            //should not execute this command when the canvas is empty
            if (_DesignerItemViewmodels.Where(i => i.IsSelected).Count() == 1)
            {
                // First returns the single selected item that the count has just confirmed.
                MoveBackward(_DesignerItemViewmodels.First(i => i.IsSelected));
            }
            _IsMovingZOrder = false;
        }

        /// <summary>
        /// Does the actual operations for the move-backward command
        /// </summary>
        /// <param name="item"></param>
        public void MoveBackward(DesignerItemViewmodel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("element");
            }

            if (!_DesignerItemViewmodels.Contains(item))
            {
                throw new ArgumentException("Must be an element of the _DesignerItemViewmodels.", "item");
            }

            if (item is BackgroundImageViewmodel)
                return; // never move

            // The item moves down one unless it is already at the bottom (0, or 1 above a
            // background). The item that now shares its ZIndex moves up, so they swap. Example: an
            // item at 2 goes to 1 and the old 1 goes to 2. At the bottom the item stays, and any
            // other item there is raised by one.
            int bottomZ = _DesignerItemViewmodels.Any(i => i is BackgroundImageViewmodel) ? 1 : 0;
            if (item.ZIndex > bottomZ)
            {
                item.ZIndex -= 1;
            }
            // increment the Z value of the element that now shares the position of the provided element
            foreach (DesignerItemViewmodel child in _DesignerItemViewmodels)
            {
                // skip past items which are already ordered
                if (child.ZIndex == item.ZIndex && child != item)
                {
                    child.ZIndex += 1;
                }
            }
            IsChanged = true;
        }

        #endregion

        #region Arrange Items Command Handlers

        /// <summary>
        /// Command for Arranging all selected viewmodels horizontally to the centered. All selected viewmodels will be vertically alligned based on the widest of them.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ArrangeHorizontallyCenteredCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The snapshot precedes the checks, so it is pushed even when the selection does not
            // qualify.
            HistoryDo();
            IEnumerable<DesignerItemViewmodel> list = _DesignerItemViewmodels.Where(i => i.IsSelected);
            // Goes on only if the selection has at least one item that is not the background; this
            // also keeps Max below from running on an empty sequence.
            if (list.FirstOrDefault(i => !(i is BackgroundImageViewmodel)) != null)
            {
                // Every item is centred on the centre of the widest one. Example: the widest is at
                // X 10 with width 100, so the centre is 60, and an item 40 wide gets X 60 - 20 =
                // 40.
                double MaxWidthValue = list.Max(i => i.ActualWidth);
                DesignerItemViewmodel itemWithTheHighestX = (DesignerItemViewmodel)list.First(i => i.ActualWidth == MaxWidthValue); // will always be found, because of MaxWidthValue is known
                // Needs two or more selected items; an item whose ActualWidth is NaN keeps its X.
                if (!Double.IsNaN(MaxWidthValue) && list.Count() >= 2)
                {
                    foreach (DesignerItemViewmodel item in list)
                    {
                        if (!Double.IsNaN(item.ActualWidth))
                        {
                            item.X = (itemWithTheHighestX.X + MaxWidthValue / 2) - item.ActualWidth / 2;
                        }
                    }
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Command for Arranging all selected viewmodels horizontally to the right. All selected viewmodels will be vertically alligned based on the most right sticking out.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ArrangeHorizontallyRightCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            HistoryDo();
            IEnumerable<DesignerItemViewmodel> list = _DesignerItemViewmodels.Where(i => i.IsSelected);
            if (list.FirstOrDefault(i => !(i is BackgroundImageViewmodel)) != null)
            {
                // Right edges are aligned to the furthest right edge. Example: items at X 20 width
                // 30 and X 0 width 80 give 80, so the first moves to X 50 and the second stays at
                // 0.
                double MaxXValue = list.Max(i => i.X + i.ActualWidth);
                if (!Double.IsNaN(MaxXValue) && list.Count() >= 2)
                {
                    foreach (DesignerItemViewmodel item in list)
                    {
                        if (!Double.IsNaN(item.ActualWidth))
                        {
                            item.X = MaxXValue - item.ActualWidth;
                        }
                    }
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Command for Arranging all selected viewmodels horizontally to the left.  All selected viewmodels will be vertically alligned based on the most left sticking out.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ArrangeHorizontallyLeftCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            HistoryDo();
            IEnumerable<DesignerItemViewmodel> list = _DesignerItemViewmodels.Where(i => i.IsSelected);
            if (list.FirstOrDefault(i => !(i is BackgroundImageViewmodel)) != null)
            {
                if (list.Count() >= 2)
                {
                    foreach (DesignerItemViewmodel item in list)
                    {
                        // The minimum is recomputed on each pass, but items only move onto it, so
                        // it stays the left edge found on the first pass. A selected background
                        // moves along with the rest.
                        item.X = list.Min(i => i.X);
                    }
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Command for Arranging all selected viewmodels vertically to the top. All selected viewmodels will be horizontally alligned based on the most up sticking out.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ArrangeVerticallyTopCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            HistoryDo();
            IEnumerable<DesignerItemViewmodel> list = _DesignerItemViewmodels.Where(i => i.IsSelected);
            if (list.FirstOrDefault(i => !(i is BackgroundImageViewmodel)) != null)
            {
                if (list.Count() >= 2)
                {
                    foreach (DesignerItemViewmodel item in list)
                    {
                        // Follows the left alignment on Y: all selected items take the smallest Y.
                        item.Y = list.Min(i => i.Y);
                    }
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Command for Arranging all selected viewmodels vertically to the down. All selected viewmodels will be horizontally alligned based on the most down sticking out.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ArrangeVerticallyBottomCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            HistoryDo();
            IEnumerable<DesignerItemViewmodel> list = _DesignerItemViewmodels.Where(i => i.IsSelected);
            if (list.FirstOrDefault(i => !(i is BackgroundImageViewmodel)) != null)
            {
                // Bottom edges are aligned to the lowest one. Example: items at Y 10 height 20 and
                // Y 0 height 50 give 50, so the first moves to Y 30 and the second stays.
                double MaxYValue = list.Max(i => i.Y + i.ActualHeight);
                if (!Double.IsNaN(MaxYValue) && list.Count() >= 2)
                {
                    foreach (DesignerItemViewmodel item in list)
                    {
                        if (!Double.IsNaN(item.ActualHeight))
                        {
                            item.Y = MaxYValue - item.ActualHeight;
                        }
                        IsChanged = true;
                    }
                }
            }
        }

        #endregion

        #region Add Items

        /// <summary>
        /// Sets the correct ID for the given viewmodel. If the ID is not set a new ID is assigned (automatic increasing counter)
        /// </summary>
        /// <param name="item"></param>
        private void SetCorrectItemID(DesignerItemViewmodel item)
        {
            // An item without an id gets the next counter value. An item that has one is
            // renumbered too: the counter first rises to the item's id if that is larger, then one
            // more is added and assigned. Example: counter 3 and item id 7 give counter and id 8;
            // counter 3 and id 2 give id 4. Ids therefore stay unique and increase in adding
            // order.
            if (!item.Id.HasValue)
            {
                DesignerItemViewmodelsIdCounter++;
                item.Id = DesignerItemViewmodelsIdCounter;
                return;
            }
            else if ((item.Id.HasValue) && (item.Id > DesignerItemViewmodelsIdCounter))
            {
                DesignerItemViewmodelsIdCounter = item.Id.Value;
            }
            if ((item.Id.HasValue) && (item.Id <= DesignerItemViewmodelsIdCounter))
            {
                DesignerItemViewmodelsIdCounter += 1;
                item.Id = DesignerItemViewmodelsIdCounter;
            }
        }

        /// <summary>
        /// Add a new viewmodel for the designer mode. ID must be set beforehand. The viewmodel will become the currently selected item state and all other viewmodels will be deselected.
        /// </summary>
        /// <param name="item"></param>
        private void AddFullDesigningItem(DesignerItemViewmodel item)
        {
            // The id is assigned before z placement and before the item enters the collection.
            SetCorrectItemID(item);
            //set maximum z index
            if (item is BackgroundImageViewmodel)
            {
                // A new background takes ZIndex 0 under everything. Every existing item is raised
                // by one and any earlier background is removed, so only one background stays. The
                // loop walks a ToList copy because removing from the collection while enumerating
                // it directly would throw.
                foreach (DesignerItemViewmodel child in _DesignerItemViewmodels.ToList())
                {
                    child.ZIndex += 1;
                    if (child is BackgroundImageViewmodel)
                        _DesignerItemViewmodels.Remove(child);
                }
                item.ZIndex = 0;
            }
            else
            {
                // Other items go on top, one above the highest ZIndex.
                item.ZIndex = GetNextZIndex();
            }
            // Adding runs the change handler, which subscribes to the item before it is selected
            // below, so its selection reaches SelectedItem.
            _DesignerItemViewmodels.Add(item);
            //set new item to selected
            IEnumerable<DesignerItemViewmodel> list = _DesignerItemViewmodels.Where(i => i.IsSelected);
            // Deselecting the others goes through their PropertyChanged. The new item is selected
            // last, so it ends up as SelectedItem.
            foreach (DesignerItemViewmodel i in list)
            {
                i.IsSelected = false;
            }
            item.IsSelected = true;
            IsChanged = true;
        }

        /// <summary>
        /// Add a new viewmodel for the loading mode. ID must be set beforehand. Only the correct ZIndex (based on the ID) can be taken into account.
        /// </summary>
        /// <param name="item"></param>
        public void AddLoadedItem(DesignerItemViewmodel item)
        {
            // Loaded items keep their ZIndex and selection as given; only the id is renumbered.
            SetCorrectItemID(item);
            _DesignerItemViewmodels.Add(item);
        }

        /// <summary>
        /// Adds an item (designer mode or loading mode)
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(DesignerItemViewmodel item)
        {
            // The snapshot is taken before adding, so undo removes the new item; in loading mode
            // the push does nothing.
            HistoryDo();
            if (UsingMode != ViewmodelUsingMode.DesignMode)
            {
                AddLoadedItem(item);
            }
            else
            {
                AddFullDesigningItem(item);
            }
        }

        /// <summary>
        /// Adds a new line viewmodel
        /// </summary>
        public void AddNewLineItem()
        {
            LineItemViewmodel NewItem = new LineItemViewmodel();
            NewItem.Height = 5;
            NewItem.Width = 100;
            NewItem.Visibility = Visibility.Visible;
            NewItem.Stroke = "#FF000000";
            NewItem.StrokeThickness = 1;
            AddItem(NewItem);
        }

        /// <summary>
        /// Adds a new DynamicTextLabel with a free property. Does nothing if there isn't a free property
        /// </summary>
        public void AddNewDynamicTextBox()
        {
            // Binds the first property whose IsUsed is false; if none is free, nothing is added.
            PropertyItem freePropertyItem = PropertyItems.Where(i => !i.IsUsed).FirstOrDefault();
            if (freePropertyItem != null)
            {
                DynamicTextLabelViewmodel NewDynamicText = new DynamicTextLabelViewmodel(freePropertyItem);
                NewDynamicText.Visibility = Visibility.Visible;
                NewDynamicText.FontFamily = "Arial";
                NewDynamicText.FontStyle = "Normal";
                NewDynamicText.FontWeight = "Normal";
                NewDynamicText.FontSize = 12;
                NewDynamicText.Foreground = "#FF000000";
                NewDynamicText.Alignment = "Left";
                // Marking the property used before adding keeps the next call from binding the
                // same property.
                freePropertyItem.IsUsed = true;
                _NotUsedPropertyItems.Refresh();
                AddItem(NewDynamicText);
            }
        }

        /// <summary>
        /// Adds a new DynamicTable with a free property. Takes the first Table item if there isn't a free property
        /// </summary>
        public void AddNewDynamicTable()
        {
            // Unlike a text field, a table is always added. With no free table property it reuses
            // the first one, and an empty table-property list makes the indexer throw
            // ArgumentOutOfRangeException.
            PropertyTableItem freePropertyItem = PropertyTableItems.Where(i => !i.IsUsed).FirstOrDefault();
            if (freePropertyItem == null)
            {//take at any price a table -> e.g. mediums have already all free propterties filled out
                freePropertyItem = PropertyTableItems[0];
            }
            DynamicTableViewmodel NewDynamicTable = new DynamicTableViewmodel(freePropertyItem);
            NewDynamicTable.Visibility = Visibility.Visible;
            NewDynamicTable.Width = 175;
            NewDynamicTable.FontFamily = "Arial";
            NewDynamicTable.FontStyle = "Normal";
            NewDynamicTable.FontWeight = "Normal";
            NewDynamicTable.FontSize = 12;
            NewDynamicTable.Foreground = "#FF000000";
            NewDynamicTable.TitleTextColor = "#FF000000";
            NewDynamicTable.FirstBackgroundColor = "#FFFFFFFF";
            NewDynamicTable.SecondBackgroundColor = "#FFFFFFFF";
            NewDynamicTable.TitleBackgroundColor = "#FFFFFFFF";
            NewDynamicTable.Alignment = "Left";
            NewDynamicTable.FrameColor = "#FF000000";
            freePropertyItem.IsUsed = true;
            _NotUsedPropertyTableItems.Refresh();
            AddItem(NewDynamicTable);
        }

        /// <summary>
        /// Adds a new static textbox viewmodel
        /// </summary>
        public void AddNewStaticTextBox()
        {
            StaticTextLabelViewmodel NewStaticText = new StaticTextLabelViewmodel();
            NewStaticText.Visibility = Visibility.Visible;
            NewStaticText.FontFamily = "Arial";
            NewStaticText.FontStyle = "Normal";
            NewStaticText.FontWeight = "Normal";
            NewStaticText.FontSize = 12;
            NewStaticText.Foreground = "#FF000000";
            NewStaticText.Text = "Enter Text";
            NewStaticText.Alignment = "Left";
            AddItem(NewStaticText);
        }

        /// <summary>
        /// Adds a new rounded text viewmodel
        /// </summary>
        public void AddNewRoundedTextBox()
        {
            RoundedTextLabelViewmodel NewRoundedText = new RoundedTextLabelViewmodel();
            // The sample text comes from the Translations resource of the label editor for the
            // current culture of the localization engine.
            NewRoundedText.Text = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.GetLocalizedObject<System.String>("Lanbero.LabelEditor", "Translations", "PropertyToolBarRoundedLabelSampleText", WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture);
            NewRoundedText.FontFamily = "Arial";
            NewRoundedText.FontStyle = "Normal";
            NewRoundedText.FontWeight = "Normal";
            NewRoundedText.FontSize = 10;
            NewRoundedText.Foreground = "#FF000000";
            NewRoundedText.Angle = 270.0;
            NewRoundedText.Radius = 160.0;

            AddItem(NewRoundedText);
        }

        /// <summary>
        /// Adds a new image viewmodel
        /// </summary>
        /// <param name="filename"></param>
        public void AddNewImageItem(string filename)
        {
            ImageItemViewmodel NewImage = new ImageItemViewmodel();
            NewImage.Filename = filename;
            NewImage.X = 0;
            NewImage.Y = 0;
            NewImage.Visibility = System.Windows.Visibility.Visible;
            NewImage.Description = "Ein Bild";
            NewImage.Opacity = 1;
            // The file is opened only to read its pixel size. The element is sized to a ninth of
            // it by integer division: 900 by 450 pixels gives 100 by 50, and an image under 9
            // pixels in a direction gets 0 there. Disposing the bitmap releases the file before
            // the item is added.
            Bitmap original = new Bitmap(filename);
            NewImage.Height = original.Height / 9;
            NewImage.Width = original.Width / 9;
            original.Dispose();
            AddItem(NewImage);
        }

        /// <summary>
        /// Adds a new background image viewmodel
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="canvasWidth"></param>
        /// <param name="canvasHeight"></param>
        public void AddNewBackgroundImage(string filename, double canvasWidth, double canvasHeight)
        {
            BackgroundImageViewmodel backgroundImage = new BackgroundImageViewmodel();
            backgroundImage.Filename = filename;
            backgroundImage.X = 0;
            backgroundImage.Y = 0;
            backgroundImage.Visibility = System.Windows.Visibility.Visible;
            backgroundImage.Description = "Ein Bild";
            backgroundImage.Opacity = 1;
            // The background covers the canvas size passed in; in design mode AddItem then places
            // it at ZIndex 0 and replaces any earlier background.
            backgroundImage.Height = canvasHeight;
            backgroundImage.Width = canvasWidth;
            AddItem(backgroundImage);
        }

        #endregion

        #region is changed / usingmode
        /// <summary>
        /// Indicates if something is changed after the initial load
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return _IsChanged;
            }
            set
            {
                // The setter is public, so the flag can be cleared from outside; it notifies only
                // when the value actually changes.
                if (value != _IsChanged)
                {
                    _IsChanged = value;
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Current mode: Loading an existing label or designing a new one
        /// </summary>
		public ViewmodelUsingMode UsingMode { get; private set; }

        #endregion

        #region Properties
        /// <summary>
        /// Collection of currently used viewmodels
        /// </summary>
        public ObservableCollection<DesignerItemViewmodel> DesignerItemViewmodels
        {
            // This is the live collection. Adding or removing through it outside the Add and
            // delete methods skips id assignment, z placement and history.
            get
            {
                return _DesignerItemViewmodels;
            }
        }

        /// <summary>
        /// Medium data
        /// </summary>
        public object Medium
        {
            get { return _MediumObject; }
            set
            {
                // The comparison is by reference, so assigning the same instance raises nothing.
                if (value != _MediumObject)
                {
                    _MediumObject = value;
                    OnPropertyChanged("Medium");
                }
            }
        }

        /// <summary>
        /// Function to resolve dynamic fields 
        /// </summary>
        public Func<object, string, List<string>> DynamicDataResolver { get; set; }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Property changes event handler 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise a property changed for now property
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged only when there are subscribers.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        #endregion

        #region IDisposable Members
        /// <summary>
        /// The finalizer runs the same cleanup as Dispose, since Dispose(bool) does not branch on
        /// its argument.
        /// </summary>
        ~DesignerCanvasViewmodel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes used ressources
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize keeps the finalizer from running the cleanup a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Indicates whether the used ressources have already been disposed
		/// </summary>
		private bool disposed = false;

        /// <summary>
        /// Disposes used ressources
        /// </summary>
        /// <param name="calledExplicitly"></param>
        private void Dispose(bool calledExplicitly)
        {
            // The disposed flag makes repeated calls do nothing.
            if (!disposed)
            {
                try
                {
                    // Clearing disposes item images, detaches item handlers, empties the history
                    // and resets the id counter. Any exception is swallowed, so the collection
                    // handler below is still detached.
                    ClearViewmodelList();
                }
                catch
                { }

                _DesignerItemViewmodels.CollectionChanged -= DesignerItemViewmodelsChanged;


				disposed = true;
            }
        }
        #endregion
    }
}
