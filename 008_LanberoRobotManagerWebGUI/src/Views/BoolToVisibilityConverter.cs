namespace Lanbero.RobotManager.WebGUI.Views
{
  using System;
  using System.Windows;
  using System.Windows.Data;

  /// <summary>
  /// Converts a bool value to a <see cref="Visibility"/>.
  /// </summary>
  public class BoolToVisibilityConverter : IValueConverter
  {
    #region IValueConverter Members

    /// <summary>
    /// An optional string parameter "True" or "False" chooses which bool value shows the element.
    /// Without a parameter, true means Visible. With "False", a false value gives Visible and true
    /// gives Collapsed.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      Boolean desiredValue = (parameter != null) ? Boolean.Parse(parameter as String) : true;
      Boolean boolValue = (Boolean)value;

      return (boolValue == desiredValue) ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Reverses Convert: Visible maps to the desired value and Collapsed to its opposite. With
    /// parameter "False", Collapsed returns true. Hidden matches no branch and returns null.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      Boolean desiredValue = (parameter != null) ? Boolean.Parse(parameter as String) : true;
      Visibility visibilityValue = (Visibility)value;
      if (visibilityValue == Visibility.Visible && desiredValue == true)
      {
        return true;
      }
      else if ((visibilityValue == Visibility.Collapsed && desiredValue == true) ||
             (visibilityValue == Visibility.Visible && desiredValue != true))
      {
        return false;
      }
      else if (visibilityValue == Visibility.Collapsed && desiredValue != true)
      {
        return true;
      }

      return null;
    }
    #endregion
  }
}
