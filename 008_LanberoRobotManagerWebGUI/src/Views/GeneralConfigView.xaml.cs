/*
 * Code-behind for the general settings screen, where most handlers read or write a
 * GeneralConfigViewModel taken from the DataContext. The client-mode toggle pair writes
 * IsSingleClientModeActive on its EnvironmentViewModel and asks for confirmation only when moving
 * to single-client mode. The password panel and the module-key panel each open from one button and
 * close through OK or Cancel, which hide the inputs and bring that button back. Folder choice goes
 * through the Windows Forms folder dialog, and the database reset runs only after a Yes in a
 * warning box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lanbero.RobotManager.WebGUI.Code;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    ///     Logique d'interaction pour GeneralConfigView.xaml
    /// </summary>
    public partial class GeneralConfigView : UserControl
    {
        private const string _SettingsExportFileExtension = ".rm3";
        private const string _SettingsExportFileDefaultFilter = "Norretec Robot Manager 3 Settings |*.rm3";
        private const string _CompleteFilter = "Norretec Robot Manager 3 Settings |*.rm3|All files |*.*";

        public GeneralConfigView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Re-read from DataContext on every access, so it is null when the DataContext is not a
        /// GeneralConfigViewModel, and handlers that dereference it would then throw
        /// NullReferenceException.
        /// </summary>
        private GeneralConfigViewModel ViewModel
        {
            get { return DataContext as GeneralConfigViewModel; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Drops any locally set Width and Height once loaded, so the control is sized by
            // layout rather than by fixed values.
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);
        }

        private void SingleClientButton_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the view model is in multi-client mode, so clicking the single-client
            // button while already in that mode changes nothing.
            if (!ViewModel.EnvironmentViewModel.IsSingleClientModeActive)
            {
                if (MessageBox.Show(
                    Globalization.GetLocalizedString("ConfigGeneralChangeFromMultiToSingleClientMessage"),
                    Globalization.GetLocalizedString("ConfigGeneralChangeFromMultiToSingleClientTitle"),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    ViewModel.EnvironmentViewModel.IsSingleClientModeActive = true;
                }
                else
                {
                    // On No, the toggles are set back by hand: the click has already checked
                    // SingleClientButton, while the view model still says multi-client.
                    SingleClientButton.IsChecked = false;
                    MultiClientButton.IsChecked = true;
                }
            }
        }

        private void MultiClientButton_Click(object sender, RoutedEventArgs e)
        {
            // Switching to multi-client mode needs no confirmation and is written even when that
            // mode is already active.
            ViewModel.EnvironmentViewModel.IsSingleClientModeActive = false;
        }

        private void ChangePasswordButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.ChangePasswordEnabled)
            {
                ViewModel.ChangePasswordEnabled = false;
            }
            else
            {
                ViewModel.ChangePasswordEnabled = true;
            }
            // The button is hidden in both branches and returns only through a successful OK or
            // through Cancel, both of which reset ChangePasswordEnabled to false.
            ChangePasswordButton.Visibility = Visibility.Collapsed;
        }

        private void PasswordOkButton_Click(object sender, RoutedEventArgs e)
        {
            // The current password is compared as a plain string with the view model's
            // AdministratorPassword, and the new password must equal its retyped copy. Two empty
            // new boxes pass this check.
            if (CurrentAdminPassword.Password == (DataContext as GeneralConfigViewModel).AdministratorPassword &&
                RetypedNewAdminPassword.Password == NewAdminPassword.Password)
            {
                ViewModel.AdministratorPassword = NewAdminPassword.Password;
                ClearPasswordBoxes(sender);
                ChangePasswordButton.Visibility = Visibility.Visible;
            }
            else
            {
                // The two checks are independent, so a wrong current password together with
                // mismatched new passwords marks both fields at once.
                if (CurrentAdminPassword.Password != ViewModel.AdministratorPassword)
                {
                    // The style is looked up in this control's own resources.
                    CurrentAdminPassword.Style = Resources["ErrorBorderStyle"] as Style;
                    CurrentPasswordErrorTextBlock.Text = "Password was wrong.";
                    CurrentPasswordErrorBorder.Visibility = Visibility.Visible;
                }

                if (RetypedNewAdminPassword.Password != NewAdminPassword.Password)
                {
                    NewAdminPassword.Style = Resources["ErrorBorderStyle"] as Style;
                    RetypedNewAdminPassword.Style = Resources["ErrorBorderStyle"] as Style;
                    NewPasswordErrorTextBlock.Text = "New password and retyped version do not match.";
                    NewPasswordErrorBorder.Visibility = Visibility.Visible;
                }
            }
        }

        private void PasswordCancelButton_Click(object sender, RoutedEventArgs e)
        {
            ClearPasswordBoxes(sender);
            ChangePasswordButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shared by OK and Cancel: it turns edit mode off, empties all three boxes and removes the
        /// error marks. The sender is only passed through.
        /// </summary>
        private void ClearPasswordBoxes(object sender)
        {
            ViewModel.ChangePasswordEnabled = false;
            CurrentAdminPassword.Password = "";
            NewAdminPassword.Password = "";
            RetypedNewAdminPassword.Password = "";
            ClearErrorBoxes(sender);
        }


        private void ClearErrorBoxes(object sender)
        {
            // Clear possible errors
            CurrentAdminPassword.Style = null;
            // Setting Style to null drops any locally assigned style, so each box falls back to
            // its implicit or default style.
            NewAdminPassword.Style = null;
            RetypedNewAdminPassword.Style = null;
            CurrentPasswordErrorBorder.Visibility = Visibility.Collapsed;
            NewPasswordErrorBorder.Visibility = Visibility.Collapsed;
        }

        private void CurrentAdminPassword_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Any input in the current-password box clears every error mark, including the
            // new-password ones, but only while the current-password error is showing.
            if (CurrentPasswordErrorBorder.Visibility == Visibility.Visible)
            {
                ClearErrorBoxes(sender);
            }
        }

        private void CurrentAdminPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Same check as the TextInput handler, run on key presses.
            if (CurrentPasswordErrorBorder.Visibility == Visibility.Visible)
            {
                ClearErrorBoxes(sender);
            }
        }

        private void OpenLabelTemplateFolderButton_Click(object sender, RoutedEventArgs e)
        {
            GeneralConfigViewModel viewModel = DataContext as GeneralConfigViewModel;
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // The dialog opens at the current folder. Only an OK result writes back, so Cancel
            // leaves the setting unchanged.
            folderBrowserDialog.SelectedPath = viewModel.LabelTemplateFolder;
            System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                viewModel.LabelTemplateFolder = folderBrowserDialog.SelectedPath;
            }
        }

        private void ChangeModuleKeyCancelButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeModuleKeyButton.Visibility = Visibility.Visible;
            // The chained assignment collapses the OK button, the Cancel button, the prompt and
            // the input together, returning the panel to its closed state.
            ChangeModuleKeyOKButton.Visibility = ChangeModuleKeyCancelButton.Visibility = InsertModuleKeyTextBlock.Visibility = ModuleKeyInputTextBox.Visibility = Visibility.Collapsed;
            ModuleKeyInputTextBox.Text = "";
        }

        private void ChangeModuleKeyOKButton_Click(object sender, RoutedEventArgs e)
        {
            // Spaces are removed before the key is stored, so "AB CD" is saved as "ABCD". No other
            // check happens here.
            ChangeModuleKeyButton.Visibility = Visibility.Visible;
            ChangeModuleKeyOKButton.Visibility = ChangeModuleKeyCancelButton.Visibility = InsertModuleKeyTextBlock.Visibility = ModuleKeyInputTextBox.Visibility = Visibility.Collapsed;
            (DataContext as GeneralConfigViewModel).EnvironmentViewModel.ModuleKey = ModuleKeyInputTextBox.Text.Replace(" ","");
            // The input is emptied so the panel opens blank next time.
            ModuleKeyInputTextBox.Text = "";
        }

        private void ChangeModuleKeyButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeModuleKeyButton.Visibility = Visibility.Collapsed;
            // Opening shows the prompt, input, OK and Cancel, and hides the opening button until
            // either OK or Cancel is clicked.
            ChangeModuleKeyOKButton.Visibility = ChangeModuleKeyCancelButton.Visibility = InsertModuleKeyTextBlock.Visibility = ModuleKeyInputTextBox.Visibility = Visibility.Visible;
        }

        private void DatabaseResetButton_Click(object sender, RoutedEventArgs e)
        {
            GeneralConfigViewModel viewModel = DataContext as GeneralConfigViewModel;
            // The reset runs only on Yes. The title is fetched through the same localisation
            // lookup as the message.
            if (MessageBox.Show(Globalization.GetLocalizedString("ConfigGeneralResetDatabaseMessage"),
                    Globalization.GetLocalizedString("ConfigGeneralResetDatabaseTitle"),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                viewModel.ResetDatabaseExecute();
            }
        }
    }
}
