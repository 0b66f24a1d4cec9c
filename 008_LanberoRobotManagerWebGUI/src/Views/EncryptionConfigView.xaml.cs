/*
 * Code-behind for the encryption settings. On load it clears any fixed size. It offers a printer
 * dialog and a folder browser, and the folder browser writes the chosen folder to
 * PasswordPrintoutTemplateFolder on the EncryptionConfigViewModel in DataContext. The printer
 * dialog's choice is not read here; on OK it only shows an informational message.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using Lanbero.RobotManager.WebGUI.ViewModels;
using log4net;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class EncryptionConfigView : UserControl
    {
        #region Construction / Initialization

        public EncryptionConfigView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);
        }

        /// <summary>
        /// The property returns null when DataContext is not an EncryptionConfigViewModel, and
        /// HasViewModel wraps that test.
        /// </summary>
        private EncryptionConfigViewModel ViewModel
        {
            get { return DataContext as EncryptionConfigViewModel; }
        }

        private bool HasViewModel
        {
            get { return (ViewModel != null); }
        }

        /// <summary>
        /// Eventhandler for click on configure printer button. Starts the .net printer dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigurePrinterButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog's PrintQueue and PrintTicket are never read here. ShowDialog returns true
            // only on OK, while Cancel or closing the dialog gives false.
            PrintDialog dialog = new PrintDialog();
            dialog.PageRangeSelection = System.Windows.Controls.PageRangeSelection.UserPages;
            dialog.UserPageRangeEnabled = false;
            bool? dialogCancel = dialog.ShowDialog();
            if (dialogCancel == true)
            {
                MessageBox.Show("Nothing will be printed now but if you clicked apply, the configuration for the printer is stored.");
            }
        }

        #endregion
        #region Events

        /// <summary>
        /// Call back for setting the password print label file temple folder 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenPasswordPrintoutTemplateFolderButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as EncryptionConfigViewModel;

            // Prepare folder browse dialog
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            // The browser opens at the currently configured folder. The Windows Forms dialog is
            // used because WPF on .NET 4.0 has no folder picker of its own.
            dialog.SelectedPath = viewModel.PasswordPrintoutTemplateFolder;

            // Show folder browse dialog
            var result = dialog.ShowDialog();
            // The folder is written back only on OK, so Cancel leaves the setting unchanged.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                viewModel.PasswordPrintoutTemplateFolder = dialog.SelectedPath;
            }
        }

        #endregion
    }
}
