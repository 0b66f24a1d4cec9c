/*
 * Code-behind of the settings page: Save writes the configuration to the user's settings file
 * (ConfigurationViewModel.Save) and says so; a failure is shown too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Lanbero.RobotManager.ActiveMediaCreator.ViewModels;

namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
    public partial class ConfigurationView : UserControl
    {
        public ConfigurationView()
        {
            InitializeComponent();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((ConfigurationViewModel)DataContext).Save();
                MessageBox.Show("Settings saved.", "Settings", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Settings", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
