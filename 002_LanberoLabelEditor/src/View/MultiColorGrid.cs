/*
 * Grid panel that paints its own cell backgrounds behind its children: the first row in
 * TitleBackgroundColor, then even and odd rows in FirstBackgroundColor and SecondBackgroundColor,
 * with each cell stroked by the inner line pen, and finally an optional outer frame. OnRender
 * reads the dependency properties registered in the static constructor. It takes cell positions
 * from the row and column definitions' Offset and actual sizes after layout, and it draws into the
 * panel's own drawing content, which WPF renders beneath the child elements.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lanbero.LabelEditor.View
{
    public class MultiColorGrid : Grid
    {
        /// <summary>
        /// Registered in the static constructor. Those that OnRender reads set AffectsRender, so
        /// changing one makes WPF call OnRender again.
        /// </summary>
        public static readonly DependencyProperty ShowOuterFrameProperty;
        public static readonly DependencyProperty OuterFrameColorProperty;       
        public static readonly DependencyProperty OuterFrameThicknessProperty;
        public static readonly DependencyProperty TitleBackgroundColorProperty;
        public static readonly DependencyProperty TitleTextColorProperty;       
        public static readonly DependencyProperty ShowInnerGridLinesProperty;
        public static readonly DependencyProperty InnerGridLinesColorProperty;
        public static readonly DependencyProperty InnerGridLinesThicknessProperty;
        public static readonly DependencyProperty DataCellsTextColorProperty;
        public static readonly DependencyProperty AlternateBackgroundColorsProperty;
        public static readonly DependencyProperty FirstBackgroundColorProperty;
        public static readonly DependencyProperty SecondBackgroundColorProperty;

        public MultiColorGrid()
        {
        }
        
        protected override void OnRender(DrawingContext dc)
        {
           
            // Lines that are switched off are still stroked, with a transparent brush, so every
            // cell keeps the same geometry whether its lines show or not.
            Brush innerBrush;
            Brush outerBrush;

            if (ShowInnerGridLines == true)
                innerBrush = InnerGridLinesColor;
            else
                innerBrush = Brushes.Transparent;

            if (ShowOuterFrame == true)
                outerBrush = OuterFrameColor;
            else
                outerBrush = Brushes.Transparent;
          
            // Counting starts at 1: row 1 is the title row, rows 2, 4 and so on use
            // FirstBackgroundColor, and rows 3, 5 and so on use SecondBackgroundColor.
            int rowNumber = 1;

            // Runs before the cells, so anything the base panel draws, such as its Background,
            // lies beneath them. Child elements are separate visuals and still appear above
            // both.
            base.OnRender(dc);

            try
            {
             
                // Only explicit RowDefinitions and ColumnDefinitions are walked. A grid without
                // them has empty collections and gets no cell backgrounds.
                foreach (RowDefinition rDef in this.RowDefinitions)
                {
                   int colNumber = 1;
              
                    foreach (ColumnDefinition cDef in this.ColumnDefinitions)
                    {                        
                        Double actWidth = 0;                      
                        // The last column is drawn up to 2 units narrower, so it ends where the
                        // outer frame's stroke ends. Example: a last column at offset 150, 50 wide, in a
                        // 200-wide grid is drawn from 150 to 198.
                        if (colNumber == ColumnDefinitions.Count)
                            actWidth = Math.Min(2, cDef.ActualWidth);

                        if (rowNumber == 1)
                        {
                            dc.DrawRectangle(TitleBackgroundColor,
                            new Pen(innerBrush, InnerGridLinesThickness),
                            new Rect(cDef.Offset, rDef.Offset, cDef.ActualWidth - actWidth, rDef.ActualHeight));
                        }
                        else if (rowNumber % 2 == 0)
                        {
                            dc.DrawRectangle(FirstBackgroundColor,
                                new Pen(innerBrush, InnerGridLinesThickness),
                                new Rect(cDef.Offset, rDef.Offset, cDef.ActualWidth - actWidth, rDef.ActualHeight));

                        }
                        else if ((rowNumber % 2) == 1)
                        {
                                 dc.DrawRectangle(SecondBackgroundColor,
                                new Pen(innerBrush, InnerGridLinesThickness),
                                new Rect(cDef.Offset, rDef.Offset, cDef.ActualWidth - actWidth, rDef.ActualHeight));

                        }
                     
                        colNumber++;
                    }
                    rowNumber++;
                }
            }
            catch (Exception)
            {               
            }

            if (ShowOuterFrame == true)
            {
                // The pen is centred on the rectangle edge, so insetting by half the thickness
                // puts the stroke's outer edge at 0. Example: thickness 2 on a 200 x 100 grid
                // gives Rect(1, 1, 196, 98), whose stroke spans 0 to 198 across and 0 to 100 down.
                // Smaller sizes give an empty width or height rather than a negative one.
                Rect rect = new Rect(OuterFrameThickness / 2.0, 
                                    OuterFrameThickness / 2.0,                                     
                                    Math.Max(0, this.ActualWidth - OuterFrameThickness - 2.0), 
                                    Math.Max(0, this.ActualHeight - OuterFrameThickness));
                dc.DrawRectangle(Brushes.Transparent,
                    new Pen(OuterFrameColor, OuterFrameThickness), rect);
            }


        }

        #region DependencyProperties

        /// <summary>
        /// Registers each property with its default of false, Black or 1, and overrides the default
        /// style key so WPF looks up a style keyed by MultiColorGrid rather than the key inherited
        /// from Grid.
        /// </summary>
        static MultiColorGrid()
        {

            
            ShowOuterFrameProperty = DependencyProperty.Register("ShowOuterFrame", typeof(Boolean), typeof(MultiColorGrid),
                    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

           
            OuterFrameColorProperty = DependencyProperty.Register("OuterFrameColor", typeof(Brush), typeof(MultiColorGrid),
                    new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

            OuterFrameThicknessProperty = DependencyProperty.Register("OuterFrameThickness", typeof(Double), typeof(MultiColorGrid),
                    new FrameworkPropertyMetadata((Double)1, FrameworkPropertyMetadataOptions.AffectsRender));

            TitleBackgroundColorProperty = DependencyProperty.Register("TitleBackgroundColor",
                typeof(Brush), typeof(MultiColorGrid),
                    new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

            TitleTextColorProperty = DependencyProperty.Register("TitleTextColor", 
                typeof(Brush), typeof(MultiColorGrid),
                    new UIPropertyMetadata(Brushes.Black));

            ShowInnerGridLinesProperty = DependencyProperty.Register("ShowInnerGridLines",
                typeof(Boolean), typeof(MultiColorGrid),
                    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

            InnerGridLinesColorProperty = DependencyProperty.Register("InnerGridLinesColor",
                typeof(Brush), typeof(MultiColorGrid),
                    new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

            InnerGridLinesThicknessProperty = DependencyProperty.Register("InnerGridLinesThickness", 
                typeof(Double), typeof(MultiColorGrid),
                    new FrameworkPropertyMetadata((Double)1, FrameworkPropertyMetadataOptions.AffectsRender));

            DataCellsTextColorProperty = DependencyProperty.Register("DataCellsTextColor", 
                typeof(Brush), typeof(MultiColorGrid),
                    new UIPropertyMetadata(Brushes.Black));

            AlternateBackgroundColorsProperty = DependencyProperty.Register("AlternateBackgroundColors", 
                typeof(Boolean), typeof(MultiColorGrid),
                    new UIPropertyMetadata(false));

            FirstBackgroundColorProperty = DependencyProperty.Register("FirstBackgroundColor",
                typeof(Brush), typeof(MultiColorGrid),
                    new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

            SecondBackgroundColorProperty = DependencyProperty.Register("SecondBackgroundColor",
              typeof(Brush), typeof(MultiColorGrid),
                  new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiColorGrid),
                                                   new FrameworkPropertyMetadata(typeof(MultiColorGrid)));
        }

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. Bindings and styles set the
        /// dependency properties directly, so any logic added to these accessors would be bypassed.
        /// </summary>
        public Boolean ShowOuterFrame
        {
            get { return (Boolean)GetValue(ShowOuterFrameProperty); }
            set { SetValue(ShowOuterFrameProperty, value); }
        }

        public Brush OuterFrameColor
        {
            get { return (Brush)GetValue(OuterFrameColorProperty); }
            set { SetValue(OuterFrameColorProperty, value); }
        }

        public Double OuterFrameThickness
        {
            get { return (Double)GetValue(OuterFrameThicknessProperty); }
            set { SetValue(OuterFrameThicknessProperty, value); }
        }

        public Brush TitleBackgroundColor
        {
            get { return (Brush)GetValue(TitleBackgroundColorProperty); }
            set { SetValue(TitleBackgroundColorProperty, value); }
        }

        public Brush TitleTextColor
        {
            get { return (Brush)GetValue(TitleTextColorProperty); }
            set { SetValue(TitleTextColorProperty, value); }
        }

        public Boolean ShowInnerGridLines
        {
            get { return (Boolean)GetValue(ShowInnerGridLinesProperty); }
            set { SetValue(ShowInnerGridLinesProperty, value); }
        }

        public Brush InnerGridLinesColor
        {
            get { return (Brush)GetValue(InnerGridLinesColorProperty); }
            set { SetValue(InnerGridLinesColorProperty, value); }
        }

        public Double InnerGridLinesThickness
        {
            get { return (Double)GetValue(InnerGridLinesThicknessProperty); }
            set { SetValue(InnerGridLinesThicknessProperty, value); }
        }

        public Brush DataCellsTextColor
        {
            get { return (Brush)GetValue(DataCellsTextColorProperty); }
            set { SetValue(DataCellsTextColorProperty, value); }
        }

        public Boolean AlternateBackgroundColors
        {
            get { return (Boolean)GetValue(AlternateBackgroundColorsProperty); }
            set { SetValue(AlternateBackgroundColorsProperty, value); }
        }
     
        public Brush FirstBackgroundColor
        {
            get { return (Brush)GetValue(FirstBackgroundColorProperty); }
            set { SetValue(FirstBackgroundColorProperty, value); }
        }

        public Brush SecondBackgroundColor
        {
            get { return (Brush)GetValue(SecondBackgroundColorProperty); }
            set { SetValue(SecondBackgroundColorProperty, value); }
        }

        #endregion
    }
}
