/*
 * The label canvas: shows the items of the DesignerCanvasViewmodel in its DataContext, each as a
 * ContentPresenter (its look comes from the item data templates) placed by the item's X, Y, size,
 * ZIndex and Visibility, and writes the laid-out size back to the item. When the viewmodel carries
 * a dynamic data resolver (rendering for a medium), dynamic texts and tables are filled from it.
 * In design mode a click selects an item (Ctrl adds to the selection) and dragging moves it;
 * dragging the bottom right corner of a resizable item resizes it. Cleanup detaches everything.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Lanbero.LabelEditor.Viewmodel;

namespace Lanbero.LabelEditor.View
{
    public class DesignerCanvasView : Canvas
    {
        private DesignerCanvasViewmodel _viewmodel;
        private readonly Dictionary<DesignerItemViewmodel, ContentPresenter> _itemViews = new Dictionary<DesignerItemViewmodel, ContentPresenter>();
        private DesignerItemViewmodel _draggedItem;
        private Point _dragStart;
        private bool _dragHistoryPushed;
        private bool _resizing;

        /// <summary>Size of the bottom right corner of an item that resizes it when dragged.</summary>
        private const double ResizeCornerSize = 8;

        public DesignerCanvasView()
        {
            // Taking the focus on a click ends an edit in the property tool bar, so it is written
            // to the item before the selection changes.
            Focusable = true;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DetachViewmodel();
            _viewmodel = DataContext as DesignerCanvasViewmodel;
            if (_viewmodel == null)
                return;
            _viewmodel.DesignerItemViewmodels.CollectionChanged += ItemsChanged;
            foreach (DesignerItemViewmodel item in _viewmodel.DesignerItemViewmodels)
                AddItemView(item);
        }

        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                RemoveItemViews();
                foreach (DesignerItemViewmodel item in _viewmodel.DesignerItemViewmodels)
                    AddItemView(item);
                return;
            }
            if (e.OldItems != null)
                foreach (DesignerItemViewmodel item in e.OldItems)
                    RemoveItemView(item);
            if (e.NewItems != null)
                foreach (DesignerItemViewmodel item in e.NewItems)
                    AddItemView(item);
        }

        private void AddItemView(DesignerItemViewmodel item)
        {
            if (_itemViews.ContainsKey(item))
                return;
            ResolveDynamicData(item);

            ContentPresenter view = new ContentPresenter { Content = item };
            Bind(view, Canvas.LeftProperty, item, "X");
            Bind(view, Canvas.TopProperty, item, "Y");
            Bind(view, WidthProperty, item, "Width");
            Bind(view, HeightProperty, item, "Height");
            Bind(view, Panel.ZIndexProperty, item, "ZIndex");
            Bind(view, VisibilityProperty, item, "Visibility");
            view.SizeChanged += (s, e) =>
            {
                item.ActualWidth = e.NewSize.Width;
                item.ActualHeight = e.NewSize.Height;
            };
            if (_viewmodel.UsingMode == ViewmodelUsingMode.DesignMode)
            {
                view.Cursor = Cursors.SizeAll;
                view.MouseLeftButtonDown += ItemMouseLeftButtonDown;
                view.MouseMove += (s, e) => view.Cursor = IsOnResizeCorner(view, e) ? Cursors.SizeNWSE : Cursors.SizeAll;
            }
            _itemViews[item] = view;
            Children.Add(view);
        }

        private static void Bind(FrameworkElement view, DependencyProperty property, object source, string path)
        {
            view.SetBinding(property, new Binding(path) { Source = source, Mode = BindingMode.OneWay });
        }

        /// <summary>Fills a dynamic text or table from the viewmodel's resolver for its medium.</summary>
        private void ResolveDynamicData(DesignerItemViewmodel item)
        {
            Func<object, string, List<string>> resolver = _viewmodel.DynamicDataResolver;
            if (resolver == null)
                return;
            DynamicTextLabelViewmodel text = item as DynamicTextLabelViewmodel;
            if (text != null && text.PropertyType != null)
                text.Text = text.PropertyType.ResolveText(resolver, _viewmodel.Medium);
            DynamicTableViewmodel table = item as DynamicTableViewmodel;
            if (table != null && table.PropertyType != null)
                table.Rows = table.PropertyType.ResolveContent(resolver, _viewmodel.Medium);
        }

        private void RemoveItemView(DesignerItemViewmodel item)
        {
            ContentPresenter view;
            if (!_itemViews.TryGetValue(item, out view))
                return;
            DisposeTableViews(view);
            BindingOperations.ClearAllBindings(view);
            view.Content = null;
            Children.Remove(view);
            _itemViews.Remove(item);
        }

        private void RemoveItemViews()
        {
            foreach (DesignerItemViewmodel item in _itemViews.Keys.ToList())
                RemoveItemView(item);
        }

        private static void DisposeTableViews(DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is DynamicTableGridView)
                    (child as DynamicTableGridView).Dispose();
                else
                    DisposeTableViews(child);
            }
        }

        #region Selecting and moving (design mode)

        private void ItemMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DesignerItemViewmodel item = (sender as ContentPresenter).Content as DesignerItemViewmodel;
            Focus();
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                foreach (DesignerItemViewmodel other in _viewmodel.DesignerItemViewmodels.Where(i => i != item && i.IsSelected))
                    other.IsSelected = false;
            }
            item.IsSelected = true;
            _resizing = IsOnResizeCorner(sender as ContentPresenter, e);
            if (item.IsMoveable || _resizing)
            {
                _draggedItem = item;
                _dragStart = e.GetPosition(this);
                _dragHistoryPushed = false;
                CaptureMouse();
            }
            e.Handled = true;
        }

        private static bool IsOnResizeCorner(ContentPresenter view, MouseEventArgs e)
        {
            Point position = e.GetPosition(view);
            return ((DesignerItemViewmodel)view.Content).IsResizable &&
                position.X >= view.ActualWidth - ResizeCornerSize && position.Y >= view.ActualHeight - ResizeCornerSize;
        }

        /// <summary>
        /// Moves the bottom right corner of the item by the shift. An automatic (NaN) size starts
        /// from the laid-out size. A rounded text keeps its centre and grows by its radius.
        /// </summary>
        private static void Resize(DesignerItemViewmodel item, Vector shift)
        {
            RoundedTextLabelViewmodel rounded = item as RoundedTextLabelViewmodel;
            if (rounded != null)
            {
                rounded.Radius = Math.Max(1, rounded.Radius + shift.X);
                return;
            }
            item.Width = Math.Max(1, (double.IsNaN(item.Width) ? item.ActualWidth : item.Width) + shift.X);
            item.Height = Math.Max(1, (double.IsNaN(item.Height) ? item.ActualHeight : item.Height) + shift.Y);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (_viewmodel != null && _viewmodel.UsingMode == ViewmodelUsingMode.DesignMode)
            {
                Focus();
                foreach (DesignerItemViewmodel item in _viewmodel.DesignerItemViewmodels.Where(i => i.IsSelected))
                    item.IsSelected = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_draggedItem == null)
                return;
            Point position = e.GetPosition(this);
            Vector shift = position - _dragStart;
            if (shift.X == 0 && shift.Y == 0)
                return;
            if (!_dragHistoryPushed)
            {
                _viewmodel.HistoryDo();
                _dragHistoryPushed = true;
            }
            if (_resizing)
            {
                Resize(_draggedItem, shift);
            }
            else
            {
                _draggedItem.X += shift.X;
                _draggedItem.Y += shift.Y;
            }
            _dragStart = position;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_draggedItem != null)
            {
                _draggedItem = null;
                ReleaseMouseCapture();
            }
        }

        #endregion

        private void DetachViewmodel()
        {
            if (_viewmodel != null)
                _viewmodel.DesignerItemViewmodels.CollectionChanged -= ItemsChanged;
            RemoveItemViews();
            _viewmodel = null;
        }

        /// <summary>Removes all item views and detaches from the viewmodel.</summary>
        public void Cleanup()
        {
            DetachViewmodel();
            Children.Clear();
        }
    }
}
