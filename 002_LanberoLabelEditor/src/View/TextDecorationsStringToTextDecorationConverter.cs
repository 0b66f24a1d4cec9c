/*
 * Turns a text decoration string of a text item ("" or e.g. "Underline", "Strikethrough",
 * "Underline, Baseline") into a TextDecorationCollection; back again as the same names.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Lanbero.LabelEditor.View
{
    public class TextDecorationsStringToTextDecorationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            if (string.IsNullOrWhiteSpace(text))
                return new TextDecorationCollection();
            return new TextDecorationCollectionConverter().ConvertFromInvariantString(text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TextDecorationCollection decorations = value as TextDecorationCollection;
            if (decorations == null)
                return string.Empty;
            return string.Join(", ", decorations.Select(d => d.Location.ToString()).Distinct());
        }
    }
}
