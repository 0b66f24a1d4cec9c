/*
 * Turns a row's integer tree level into a left margin of level times the parameter; level 2 with
 * parameter "19" gives a left margin of 38.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
	using System;
	using System.Windows;
	using System.Windows.Data;

	public class LevelToIndentConverter : IValueConverter
	{
		public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			double offset = 0.0;
			// A missing or unparsable parameter leaves offset at zero, so no row is indented.
			if (parameter != null)
				double.TryParse(parameter.ToString(), out offset);

			return new Thickness(((int)o) * offset, 0, 0, 0);
		}

		public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
