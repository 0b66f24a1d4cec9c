/*
 * Returns a transparent brush for every input, whatever the level or parameter, so rows bound
 * through it show no background colour; converting back is not supported.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
	using System;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Data;

	public class LevelToColorConverter : IValueConverter
	{
		public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			return new SolidColorBrush(Colors.Transparent);
		}

		public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
