/*
 * Converts stored label text settings into states for WPF controls and back again, using each
 * binding's ConverterParameter as a mode string. The alignment converter lets three toggles share
 * one alignment string: a parameter of 1, 2 or 3 gives each toggle one value of its own. The
 * italic and bold converters invert their mapping when the parameter is "False", so a control can
 * stand for the normal state. The visibility converter compares a flag with the parameter to show
 * or collapse a panel. With no parameter, every converter falls back to mode 1 or true.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Lanbero.LabelEditor.View {
    public class AlignmentStringToTripleBoolConverter : IValueConverter {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture) {
            // Example: with parameter "2", the toggle is on only when the value is "Center". Any
            // other alignment, or a null value, gives false.
            int boolMode  = parameter != null ? int.Parse(parameter as string) : 1;
            string alignment = (string)value;

            if (alignment == "Left"   && boolMode == 1) return true;
            if (alignment == "Center" && boolMode == 2) return true;
            if (alignment == "Right"  && boolMode == 3) return true;

            return false;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture) {
            int boolMode  = parameter != null ? int.Parse(parameter as string) : 1;
            bool alignmentBool  = (bool)value;

            // Unchecking a toggle returns null rather than an alignment, so only the toggle being
            // checked supplies the new value.
            if (alignmentBool && boolMode == 1) return "Left"; 
            if (alignmentBool && boolMode == 2) return "Center";
            if (alignmentBool && boolMode == 3) return "Right";

            return null;
        }
    }

    public class FontStyleStringToBoolConverter : IValueConverter {
        public object Convert(object value, Type targetType, 
            object parameter, CultureInfo culture) {
            bool boolMode  = parameter != null ? bool.Parse(parameter as string) : true;
            string style   = (string)value;

            // Example: with parameter "False", "Italic" gives false and "Normal" gives true. Any
            // other string gives false in both modes.
            if (style == "Italic" && boolMode) return true;
            if (style == "Italic" && !boolMode) return false;
            if (style == "Normal" && boolMode) return false;
            if (style == "Normal" && !boolMode) return true;

            return false;
        }

        public object ConvertBack(object value, Type targetType, 
            object parameter, CultureInfo culture) {
            bool boolMode    = parameter != null ? bool.Parse(parameter as string) : true;
            bool styleBool   = (bool)value;

            // Inverse of Convert. With mode true, a checked control gives "Italic". With mode
            // false, a checked control gives "Normal" and an unchecked one gives "Italic".
            if (styleBool && boolMode) return "Italic";
            if (styleBool && !boolMode) return "Normal";
            if (!styleBool && boolMode) return "Normal";
            if (!styleBool && !boolMode) return "Italic";

            return "Normal";
        }
    }

    public class FontWeightStringToBoolConverter : IValueConverter {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture) {
            bool boolMode  = parameter != null ? bool.Parse(parameter as string) : true;
            string weight  = (string)value;

            // Same scheme as the italic converter, with "Bold" in place of "Italic". A weight
            // other than these two strings gives false.
            if (weight == "Bold" && boolMode) return true;
            if (weight == "Bold" && !boolMode) return false;
            if (weight == "Normal" && boolMode) return false;
            if (weight == "Normal" && !boolMode) return true;

            return false;
        }

        public object ConvertBack(object value, Type targetType, 
            object parameter, CultureInfo culture) {
            bool boolMode    = parameter != null ? bool.Parse(parameter as string) : true;
            bool weightBool  = (bool)value;

            if (weightBool && boolMode) return "Bold";
            if (weightBool && !boolMode) return "Normal";
            if (!weightBool && boolMode) return "Normal";
            if (!weightBool && !boolMode) return "Bold";

            return "Normal";
        }
    }

    public class BoolToVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture) {
            bool boolMode  = parameter != null ? bool.Parse(parameter as string) : true;
            bool visBool  = (bool)value;

            // Example: a false flag with parameter "False" is a match, so the panel is Visible. A
            // true flag with that parameter collapses it.
            return visBool == boolMode ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, 
            object parameter, CultureInfo culture) {
            bool boolMode    = parameter != null ? bool.Parse(parameter as string) : true;
            Visibility visValue   = (Visibility)value;

            // Visibility.Hidden matches none of these cases and gives null.
            if (visValue == Visibility.Visible && boolMode) return true;
            if (visValue == Visibility.Collapsed && boolMode) return false;
            if (visValue == Visibility.Visible && !boolMode) return false;
            if (visValue == Visibility.Collapsed && !boolMode) return true;

            return null;
        }
    }
}
