/*
 * Negates a bool in both directions, so a two-way binding round-trips unchanged. The value must be
 * a boxed bool, because null or any other type makes the cast throw.
 */
using System;
using System.Windows.Data;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public class BoolInversionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool invBool = (bool)value;
            return !invBool;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool invBool = (bool)value;
            return !invBool;
        }
    }
}
