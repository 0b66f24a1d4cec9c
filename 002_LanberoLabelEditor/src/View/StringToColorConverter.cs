/*
 * Converts between colour text such as "#FF1F4E8C" and WPF Color values in both directions.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Lanbero.LabelEditor.View
{
    /// <summary>
    /// This class converts a string to a Color
    /// </summary>
    public class StringToColorConverter : IValueConverter
    {
        /// <summary>
        /// convert a string containing the color in hexadecimal representation to a Color
        /// </summary>
        /// <param name="value">string object representing a color as #aarrggbb. The values are hexadecimal values, e.g. 0x45 with ff at maximum.</param>
        /// <param name="targetType">Should be of type Color.</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>Color object if the given color format "#aarrggbb" is a valid hexadecimal representation.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any text that WPF's ColorConverter parses is accepted, including named colours such
            // as "Red", and the result is returned as a Color, so the binding gets a Color value,
            // or its fallback when the text is missing or is not a colour.
            try
            {
                Color? color = ColorConverter.ConvertFromString(value as string) as Color?;
                return color.HasValue ? (object)color.Value : DependencyProperty.UnsetValue;
            }
            catch (FormatException)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// convert a Color to a string
        /// </summary>
        /// <param name="value">Color object</param>
        /// <param name="targetType">Should be of type string</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>A string representing the object in #aarrggbb.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Color.ToString gives "#AARRGGBB" with upper-case hex digits, so "#ff1f4e8c" read in
            // comes back as "#FF1F4E8C", and a named colour such as "Red" comes back as
            // "#FFFF0000".
            return ((Color)value).ToString();
        }
    }
}
