/*
 * Code-behind for the device settings screen. A folder dialog writes the chosen hot folder into
 * the DeviceConfigViewModel, and the bin section is shown, or replaced by a notice, depending on
 * how many devices the view model lists.
 */
using System.Windows;
using System.Windows.Controls;
using Lanbero.RobotManager.WebGUI.Code;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    ///     Logique d'interaction pour DeviceConfigView.xaml
    /// </summary>
    public partial class DeviceConfigView : UserControl
    {
        public DeviceConfigView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);
        }

        private void OpenHotFolderButton_Click(object sender, RoutedEventArgs e)
        {
            DeviceConfigViewModel viewModel = DataContext as DeviceConfigViewModel;
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // Starts at the current hot folder and writes back only on OK.
            folderBrowserDialog.SelectedPath = viewModel.HotFolder;
            System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                viewModel.HotFolder = folderBrowserDialog.SelectedPath;
            }
        }

        private void DeviceBinsViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new DataContext that is not a DeviceConfigViewModel, including null, leaves both
            // visibilities as they were.
            var viewModel = e.NewValue as DeviceConfigViewModel;
            if (viewModel != null)
            {
                // Devices.Count is read only when the DataContext changes. With 2 or more devices
                // the bins view shows; with 0 or 1 the notice shows instead.
                DeviceBinsView.Visibility = viewModel.Devices.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
                NoConfigurationTextBlock.Visibility = viewModel.Devices.Count > 1 ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
