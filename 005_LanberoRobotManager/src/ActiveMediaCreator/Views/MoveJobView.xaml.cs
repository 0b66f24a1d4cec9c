/*
 * On load, gives the view the current culture as its WPF language.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
	/// <summary>
	/// Interaction logic for MoveJobView.xaml
	/// </summary>
	public partial class MoveJobView : UserControl
	{
		public MoveJobView()
		{
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Binding string conversions use Language, which otherwise defaults to en-US rather
			// than CultureInfo.CurrentCulture.
			Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
		}
	}
}
