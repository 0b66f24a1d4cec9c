/*
 * Splits a CornerRadius for a two-part border: the parameter "upper" in any letter case keeps only
 * the top corners, and anything else, null included, keeps only the bottom corners; for example,
 * 4,4,4,4 with "upper" gives 4,4,0,0.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public class CornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws when the value is null or is not a CornerRadius.
            CornerRadius cr = (CornerRadius)value;
            string s = (string)parameter;

            if (!string.IsNullOrEmpty(s) && s.ToLower() == "upper")
            {
                return new CornerRadius(cr.TopLeft, cr.TopRight, 0, 0);
            }
            return new CornerRadius(0, 0, cr.BottomLeft, cr.BottomRight);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
