/*
 * Exposes the header, error and module key controls as string properties and raises
 * ModulekeyChanged on the apply click; handlers get empty arguments and must read ModulekeyText.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
	/// <summary>
	/// Interaction logic for ErrorView.xaml
	/// </summary>
	public partial class ErrorView : UserControl
	{
		#region Constructors
		public ErrorView()
		{
			InitializeComponent();
		}
		#endregion

		#region Events

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Drops any local Width and Height set before loading, so the control sizes to its
			// content.
			ClearValue(WidthProperty);
			ClearValue(HeightProperty);
		}

		#endregion

		#region Properties

		public string HeaderText
		{
			get { return HeaderTextBlock.Text; }
			set { HeaderTextBlock.Text = value; }
		}

		public string ErrorText
		{
			get { return ErrorTextBlock.Text; }
			set { ErrorTextBlock.Text = value; }
		}

		public string ModulekeyText
		{
			get { return ModulekeyTextBox.Text; }
			set { ModulekeyTextBox.Text = value; }
		}

		private void ApplyModuleKeyButton_Click(object sender, RoutedEventArgs e)
		{
			// The local copy keeps an unsubscribe after the null check from causing a null call.
			var handler = ModulekeyChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public event EventHandler<EventArgs> ModulekeyChanged;

		#endregion
	}
}
