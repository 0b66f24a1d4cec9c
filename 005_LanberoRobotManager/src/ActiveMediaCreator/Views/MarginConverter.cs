/*
 * Picks a margin by row type in the tree list: studies get none, series shift 19 units left and
 * instances 38, each with an equal right margin so the element keeps its width.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
	using System;
	using System.Windows;
	using System.Windows.Data;

	using Lanbero.RobotManager.ActiveMediaCreator.ViewModels;

	public class MarginConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is StudyItemViewModel) return new Thickness(0, 0, 0, 0);
			if (value is SeriesItemViewModel) return new Thickness(-19, 0, 19, 0);
			if (value is SopInstanceItemViewModel) return new Thickness(-38, 0, 38, 0);
			// Any other value, null included, gets no offset.
			return new Thickness(0, 0, 0, 0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
