/*
 * Opens the label editor on a template file of the client that is current in the
 * BackupMediumConfigViewModel's Clients view, either the disc cover label or the password printout
 * label. Each handler takes the view model from the clicked button's DataContext and checks that
 * the current item is a Client. It then passes that label's file path to
 * OpenLabelEditor.OpenWithFile, or shows a message when no client is current.
 */
using System.Windows.Controls;
using Lanbero.RobotManager.WebGUI.Code;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    /// Interaction logic for BackupMediumSettingsView.xaml
    /// </summary>
    public partial class BackupMediumSettingsView : UserControl
    {
        public BackupMediumSettingsView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BackupMediumConfigViewModel viewModel = (sender as Button).DataContext as BackupMediumConfigViewModel;
            if (viewModel.Clients.CurrentItem is Client)
            {
                string filePath = (viewModel.Clients.CurrentItem as Client).BackupMediumCover.LabelFilePath;
                OpenLabelEditor.OpenWithFile(filePath);
            }
            else
            {
                System.Windows.MessageBox.Show("No label-template-file selected.");
            }
        }

        private void EditLabelTemplateFileButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BackupMediumConfigViewModel viewModel = (sender as Button).DataContext as BackupMediumConfigViewModel;
            // When no client is current, CurrentItem is null, so the type check fails and the user
            // gets a message instead of the editor.
            if (viewModel.Clients.CurrentItem is Client)
            {
                string filePath = (viewModel.Clients.CurrentItem as Client).BackupMediumCover.LabelFilePath;
                OpenLabelEditor.OpenWithFile(filePath);
            }
            else
            {
                System.Windows.MessageBox.Show("No label-template-file selected.");
            }
        }

        private void EditPasswordPrintoutLabelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BackupMediumConfigViewModel viewModel = (sender as Button).DataContext as BackupMediumConfigViewModel;
            // Same selection rule as the cover button; only the label whose path is read from the
            // client differs.
            if (viewModel.Clients.CurrentItem is Client)
            {
                string filePath = (viewModel.Clients.CurrentItem as Client).BackupMediumPasswordPrintoutLabel.LabelFilePath;
                OpenLabelEditor.OpenWithFile(filePath);
            }
            else
            {
                System.Windows.MessageBox.Show("No password printout label template file selected.");
            }
        }
    }
}
