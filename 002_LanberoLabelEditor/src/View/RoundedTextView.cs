/*
 * Draws a rounded text item (RoundedTextLabelViewmodel in the DataContext): its text runs along
 * the inside of its circle (radius Radius, centred in the item) from the start angle Angle
 * (degrees, 0 = right, 270 = top), clockwise with the letters' tops outwards or counterclockwise
 * with them inwards, in the item's font and colour. Redrawn on each change of the item.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Lanbero.LabelEditor.Viewmodel;

namespace Lanbero.LabelEditor.View
{
    public class RoundedTextView : FrameworkElement
    {
        public RoundedTextView()
        {
            DataContextChanged += (s, e) =>
            {
                if (e.OldValue is INotifyPropertyChanged)
                    (e.OldValue as INotifyPropertyChanged).PropertyChanged -= ItemChanged;
                if (e.NewValue is INotifyPropertyChanged)
                    (e.NewValue as INotifyPropertyChanged).PropertyChanged += ItemChanged;
                InvalidateVisual();
            };
        }

        private void ItemChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            RoundedTextLabelViewmodel item = DataContext as RoundedTextLabelViewmodel;
            if (item == null || string.IsNullOrEmpty(item.Text) || item.Radius <= 0)
                return;

            Typeface typeface = new Typeface(
                new FontFamily(item.FontFamily ?? "Arial"),
                ToValue<FontStyle>(new FontStyleConverter(), item.FontStyle, FontStyles.Normal),
                ToValue<FontWeight>(new FontWeightConverter(), item.FontWeight, FontWeights.Normal),
                FontStretches.Normal);
            Brush brush = Brushes.Black;
            try { brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.Foreground)); }
            catch (Exception) { }
            double fontSize = item.FontSize > 0 ? item.FontSize : 12;
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            bool clockwise = item.TextFlowDirection == TextFlowDirection.Clockwise;
            Point centre = new Point(item.Radius, item.Radius);
            double offset = 0;
            foreach (char c in item.Text)
            {
                FormattedText glyph = new FormattedText(c.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, brush, pixelsPerDip);
                double width = glyph.WidthIncludingTrailingWhitespace;
                double middleRadius = Math.Max(item.Radius - glyph.Height / 2, 1);
                double degrees = (offset + width / 2) / middleRadius * 180 / Math.PI;
                offset += width;

                // The glyph is drawn upright at the top (clockwise) or bottom (counterclockwise) of
                // the circle and turned around the centre to its place.
                double angle = clockwise ? item.Angle + degrees : item.Angle - degrees;
                Point origin = clockwise
                    ? new Point(centre.X - width / 2, centre.Y - item.Radius)
                    : new Point(centre.X - width / 2, centre.Y + item.Radius - glyph.Height);
                dc.PushTransform(new RotateTransform(clockwise ? angle - 270 : angle - 90, centre.X, centre.Y));
                dc.DrawText(glyph, origin);
                dc.Pop();
            }
        }

        private static T ToValue<T>(System.ComponentModel.TypeConverter converter, string text, T fallback)
        {
            try { return string.IsNullOrEmpty(text) ? fallback : (T)converter.ConvertFromInvariantString(text); }
            catch (Exception) { return fallback; }
        }
    }
}
