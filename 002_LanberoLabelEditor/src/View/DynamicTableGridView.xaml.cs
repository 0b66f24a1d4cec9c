/*
 * Displays a table as a grid of TextBlocks: one heading row plus the viewmodel's Rows content
 * rows, with the column count and widths taken from the viewmodel's PropertyType. When the
 * DataContext becomes a DynamicTableViewmodel, the view subscribes to its PropertyChanged and
 * builds the cells. Each later notification updates the matching cell properties or grid brushes,
 * then clears and rebuilds every cell and requests a new layout and render. Row 0 uses
 * TitleTextColor and the other rows use Foreground. Dispose detaches the handlers on the
 * dispatcher thread.
 */
namespace Lanbero.LabelEditor.View
{
    #region using Directives

    using System;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Lanbero.LabelEditor.Viewmodel;
    using System.ComponentModel;
    using WPFLocalizeExtension.Engine;

    #endregion using Directives

    /// <summary>
    /// Disposal only detaches event handlers; the class holds no unmanaged resources of its own.
    /// </summary>
    public class DynamicTableGridView : MultiColorGrid, IDisposable
    {
        #region Methods (5)

        // Constructors (2) 
        public DynamicTableGridView()
        {
            
            // Subscribing here means the first DataContext assignment builds the cells; Dispose
            // removes this subscription again.
            this.DataContextChanged += this.OnDataContextChanged;
        }

        /// <summary>
        ///     Initializes static members of the <see cref="DynamicTableGridView" /> class.
        /// </summary>
        static DynamicTableGridView()
        {
            // Makes WPF look up a default style keyed on this type instead of using the base
            // type's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicTableGridView),  new FrameworkPropertyMetadata(typeof(DynamicTableGridView)));
        }

        // Protected Event Handling (2) 

        protected void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oOldViewModel = e.OldValue as DynamicTableViewmodel;
            if (oOldViewModel != null)
            {
                oOldViewModel.PropertyChanged -= this.ViewmodelPropertyChanged;
            }

            // Any other DataContext, including null, leaves the existing cells as they are.
            if (!(DataContext is DynamicTableViewmodel))
            {
                return;
            }

            var oNewViewModel = DataContext as DynamicTableViewmodel;

            // Dispose removes this handler only from whichever viewmodel is the DataContext when
            // Dispose runs.
            oNewViewModel.PropertyChanged += this.ViewmodelPropertyChanged;

			// Builds the cells at once, so the table appears without waiting for a property
			// change.
			CreateTableTextBlocks();

        }

        /// <summary>
        /// The viewmodel is read again from DataContext instead of from sender, and property names
        /// are compared as literal strings, so renaming a viewmodel property stops its branch here
        /// from matching.
        /// </summary>
        protected void ViewmodelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewmodel = DataContext as DynamicTableViewmodel;
            if (viewmodel == null)
            {
                return;
            }
          
            // Only TextBlock children are updated; any other child is skipped.
            if (e.PropertyName == "FontFamily")
            {
                foreach (UIElement child in Children)
                {
                    if (child is TextBlock)
                    {
                        (child as TextBlock).FontFamily = new FontFamily(viewmodel.FontFamily);
                    }
                }
            }

            if (e.PropertyName == "FontWeight")
            {
                foreach (UIElement child in Children)
                {
                    // FontWeightConverter parses names such as "Bold" and throws on a string it
                    // cannot parse.
                    if (child is TextBlock)
                    {
                        (child as TextBlock).FontWeight = (FontWeight)(new FontWeightConverter().ConvertFromString(viewmodel.FontWeight));
                    }
                }
            }

            if (e.PropertyName == "FontStyle")
            {
                foreach (UIElement child in Children)
                {
                    if (child is TextBlock)
                    {
                        (child as TextBlock).FontStyle = (FontStyle)(new FontStyleConverter().ConvertFromString(viewmodel.FontStyle));
                    }
                }
            }

            if (e.PropertyName == "TextDecorations")
            {
                foreach (UIElement child in Children)
                {
                    // The converter is called with only the value; the target type, parameter and
                    // culture are passed as null.
                    if (child is TextBlock)
                    {
                        (child as TextBlock).TextDecorations = (TextDecorationCollection)new TextDecorationsStringToTextDecorationConverter().Convert(viewmodel.TextDecorations, null, null, null);
                    }
                }
            }

            if (e.PropertyName == "FontSize")
            {
                foreach (UIElement child in Children)
                {
                    if (child is TextBlock)
                    {
                        (child as TextBlock).FontSize = viewmodel.FontSize;
                    }
                }
            }

            if (e.PropertyName == "Alignment")
            {
                foreach (UIElement child in Children)
                {
                    if (child is TextBlock)
                    {
                        // Matching is case-sensitive, so "center", null or any other value falls
                        // through to Left.
                        switch(viewmodel.Alignment)
                        {
                            case "Center":
                                (child as TextBlock).HorizontalAlignment = HorizontalAlignment.Center;
                                break;

                            case "Left":
                                (child as TextBlock).HorizontalAlignment = HorizontalAlignment.Left;
                                break;

                            case "Right":
                                (child as TextBlock).HorizontalAlignment = HorizontalAlignment.Right;
                                break;

                            default:
                                (child as TextBlock).HorizontalAlignment = HorizontalAlignment.Left;
                                break;
                        }
                    }
                }
            }

            if (e.PropertyName == "Foreground")
            {
                // One brush is created and shared by all content cells.
                SolidColorBrush OBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(viewmodel.Foreground));
	            foreach (UIElement child in Children)
	            {
                    // Rows greater than 0 are content rows; row 0 is the heading row.
                    if (Grid.GetRow(child) > 0)
		            {
                        (child as TextBlock).Foreground = OBrush;
		            }
	            }
            }

            if (e.PropertyName == "TitleTextColor")
            {
                SolidColorBrush OBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(viewmodel.TitleTextColor));
                foreach (UIElement child in Children)
                {
                    // Only heading cells take the title colour.
                    if (Grid.GetRow(child) == 0)
                    {
                        (child as TextBlock).Foreground = OBrush;
                    }
                }
            }

            if (e.PropertyName == "FirstBackgroundColor")
            {
                // These three branches replace grid-level brushes only and do not touch any cell.
                FirstBackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(viewmodel.FirstBackgroundColor));
            }

            if (e.PropertyName == "SecondBackgroundColor")
            {
                SecondBackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(viewmodel.SecondBackgroundColor));
            }

            if (e.PropertyName == "TitleBackgroundColor")
            {
                TitleBackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(viewmodel.TitleBackgroundColor)); 
            }

            if (e.PropertyName == "Rows") 
            {
				Children.Clear();              
                CreateTableTextBlocks();
            }

            if (e.PropertyName == "ShowGridLines")
            {
                ShowGridLines = true;
                ShowGridLines = false;
            }

	        // Every notification, whatever its name, ends by clearing all children and rebuilding
	        // them from the current viewmodel, so afterwards the cells reflect every setting.
	        Children.Clear();              
            CreateTableTextBlocks();
            
            // Requests new measure, arrange and render passes for the rebuilt children.
            InvalidateMeasure();
            InvalidateArrange();
            InvalidateVisual();
        }

        // Private Methods (1) 

        private void CreateTableTextBlocks()
        {
            // Assumes DataContext is a DynamicTableViewmodel; if it is null, the first member
            // access below throws.
            var viewmodel = DataContext as DynamicTableViewmodel;

            // Reset column definitions for the case columns will be added 
            ColumnDefinitions.Clear();

            // Get the column definitions and create columns
            for (int i = 0; i < viewmodel.PropertyType.Columns; i++)
            {
                var oColumnDefinition = new ColumnDefinition();
                // Each entry is parsed by GridLengthConverter, so "Auto", "2*" or "120" give auto,
                // proportional or fixed widths; ColumnDefinitions must hold at least Columns
                // entries.
                oColumnDefinition.Width = (GridLength)(new GridLengthConverter().ConvertFromString(viewmodel.PropertyType.ColumnDefinitions[i]));
                ColumnDefinitions.Add(oColumnDefinition);
            }

            RowDefinitions.Clear();

            // For example, Rows = 3 gives 4 row definitions: index 0 for titles and indexes 1 to 3
            // for content.
            for (int i = 0; i < viewmodel.Rows + 1; i++) // + Row definitions for titles
            {
                var oRowDefinition = new RowDefinition();
                RowDefinitions.Add(oRowDefinition);
            }

            for (int i = 0; i < RowDefinitions.Count; i++)
            {
                for (int j = 0; j < ColumnDefinitions.Count; j++)
                {
                    // Content rows keep this text when ContentTexts is null or empty.
                    string sText = "Teststring";

                    if (i == 0)
                    {
                        // Titles must have an entry for every column, or this indexing throws.
                        sText = viewmodel.PropertyType.Titles[j];
                    }

                    else
                    {
                        if ((viewmodel.PropertyType.ContentTexts != null) && (viewmodel.PropertyType.ContentTexts.Count > 0))
                        {
                            // ContentTexts is read row by row: with 3 columns, the cell at row 2,
                            // column 1 uses index (2-1)*3+1 = 4. Cells past the end of the list
                            // get empty text, so a short list leaves blank trailing cells instead
                            // of the default text.
                            if (viewmodel.PropertyType.ContentTexts.Count > ((i - 1) * viewmodel.PropertyType.Columns + j))
                            {
                                // After the column loop, ColumnDefinitions.Count equals
                                // PropertyType.Columns, so the bounds check and this index use the
                                // same stride.
                                sText = viewmodel.PropertyType.ContentTexts[((i - 1) * ColumnDefinitions.Count) + j];
                            }
                            else
                            {
                                sText = "";
                            } 
                        }  
                        
                    }

                    var oNewTextblock = new TextBlock();
                    oNewTextblock.FontFamily = new FontFamily(viewmodel.FontFamily);
                    // Heading cells take the title colour; content cells take the general
                    // foreground.
                    if (i == 0)
                    {
                        oNewTextblock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(viewmodel.TitleTextColor));
                    }
                    else
                    {
                        oNewTextblock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(viewmodel.Foreground));
                    }
                    // These are the same conversions used in ViewmodelPropertyChanged, so a newly
                    // built cell matches one that was updated in place.
                    oNewTextblock.FontWeight = (FontWeight)(new FontWeightConverter().ConvertFromString(viewmodel.FontWeight));
                    oNewTextblock.FontStyle = (FontStyle)(new FontStyleConverter().ConvertFromString(viewmodel.FontStyle));
                    oNewTextblock.TextDecorations = (TextDecorationCollection)new TextDecorationsStringToTextDecorationConverter().Convert(viewmodel.TextDecorations, null, null, null);
                    oNewTextblock.FontSize = viewmodel.FontSize;

                    switch(viewmodel.Alignment)
                    {
                        case "Center":
                            oNewTextblock.HorizontalAlignment = HorizontalAlignment.Center;
                            break;

                        case "Left":
                            oNewTextblock.HorizontalAlignment = HorizontalAlignment.Left;
                            break;

                        case "Right":
                            oNewTextblock.HorizontalAlignment = HorizontalAlignment.Right;
                            break;

                        default:
                            oNewTextblock.HorizontalAlignment= HorizontalAlignment.Left;
                            break;
                    }

                    oNewTextblock.Text = sText;
                    // The margin is 3 on the left, 1 on the top, 5 on the right and 1 on the
                    // bottom.
                    oNewTextblock.Margin = new Thickness(3, 1, 5, 1);
                    Children.Add(oNewTextblock);
                    // The row and column set here are what Grid.GetRow reads in the colour
                    // branches of the property handler.
                    Grid.SetColumn(oNewTextblock, j);
                    Grid.SetRow(oNewTextblock, i);
                }
            }
        }

        #endregion Methods

        #region Protected Methods (1)

        /// <summary>
        /// Only calls the base, so rendering is whatever MultiColorGrid draws.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            base.OnRender(dc);
        }

        #endregion Protected Methods

        #region Methods (1)

        // Public Methods (1) 

        public void Dispose()
        {
            // SuppressFinalize stops the finalizer from running Dispose(false) again after an
            // explicit Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Methods

        #region Fields (1)

        /// <summary>
        /// Set once the handlers are detached; any later call to Dispose(bool) then does nothing.
        /// </summary>
        private bool disposed;

        #endregion Fields

        #region Destructors (1)

        ~DynamicTableGridView()
        {
            // The finalizer path does not touch the handlers or the Dispatcher.
            Dispose(false);
        }

        #endregion Destructors

        #region Methods (1)

        // Private Methods (1) 

        private void Dispose(bool calledExplicitly)
        {
            if (!disposed && calledExplicitly)
            {
                // Dispatcher.Invoke runs the delegate synchronously on the element's thread, where
                // DataContext and its events must be accessed; only an explicit Dispose does this
                // work.
                Dispatcher.Invoke((Action)delegate
                { 
                    DataContextChanged -= this.OnDataContextChanged;
                    var viewmodel = DataContext as DynamicTableViewmodel;
                    if (viewmodel != null)
                    {
			            viewmodel.PropertyChanged -= this.ViewmodelPropertyChanged;
                    }
                });

                disposed = true;
            }
        }

        #endregion Methods
    }
}
