/*
 * Hides the settings category list and tabs behind an admin password popup and, after login,
 * handles switches between categories. On load it builds an AdminPasswordPopup that shares this
 * view's ConfigViewModel, opens it centered over the hidden MainPanel, and subscribes to the
 * changing and changed events of the Categories view. Before a switch, unsaved changes of the
 * category being left are saved or discarded after asking the user; after the switch, the new
 * category's view model is refreshed. IsLoggedIn stops ShowPasswordPopup from reopening the prompt
 * after a successful login.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    /// Interaction logic for ConfigView.xaml
    /// </summary>
    public partial class ConfigView : UserControl
    {
        private EnvironmentViewModel _EnvironmentViewModel = EnvironmentViewModel.GetInstance();
        private ListView CategoryView { get; set; }
        private Popup PasswordPopup { get; set; }
        private bool IsLoggedIn { get; set; }
        public ConfigView()
        {
            InitializeComponent();
        }

        #region View model

        private ConfigViewModel ViewModel
        {
            get
            {
                return this.DataContext as ConfigViewModel;
            }
        }

        /// <summary>
        /// Handler for the popup's PasswordEnteredCorrectly; setting IsLoggedIn here is what later
        /// keeps ShowPasswordPopup from reopening the prompt.
        /// </summary>
        public void PasswordEntered(object sender, EventArgs e)
        {
            MainPanel.Visibility = Visibility.Visible;
            PasswordPopup.IsOpen = false;
            IsLoggedIn = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Hidden rather than Collapsed keeps MainPanel's layout space, so the popup placed at
            // its center still has an area to center on.
            MainPanel.Visibility = System.Windows.Visibility.Hidden;

            AdminPasswordPopup passwordPopup = new AdminPasswordPopup();
            passwordPopup.DataContext = this.DataContext;
            passwordPopup.PasswordEnteredCorrectly += new EventHandler(PasswordEntered);

            PasswordPopup = new Popup();
            PasswordPopup.PlacementTarget = MainPanel;
            PasswordPopup.Placement = PlacementMode.Center;
            PasswordPopup.Child = passwordPopup;
            PasswordPopup.Width = 300;
            PasswordPopup.Height = 180;
            PasswordPopup.IsOpen = true;
            // StaysOpen keeps the popup open when the user clicks elsewhere, so the settings stay
            // hidden until a correct password is entered.
            PasswordPopup.StaysOpen = true;

            ViewModel.Categories.CurrentChanging -= SelectedCategoryChanging;
            ViewModel.Categories.CurrentChanged -= SelectedCategoryChanged;
            ViewModel.Categories.CurrentChanging += SelectedCategoryChanging;
            ViewModel.Categories.CurrentChanged += SelectedCategoryChanged;
        }

        private void SelectedCategoryChanged(object sender, EventArgs e)
        {
            CategoryItem categoryItem = (sender as ListCollectionView).CurrentItem as CategoryItem;
            DataServiceBasedViewModel<RobotManagerEntities> viewModel = categoryItem.ViewModel as DataServiceBasedViewModel<RobotManagerEntities>;
            // Reloads the category just selected, so it shows current data rather than what it
            // held when last viewed.
            if (viewModel != null)
            {
                viewModel.Refresh();
            }
        }

        private void SelectedCategoryChanging(object sender, CurrentChangingEventArgs e)
        {
            // At CurrentChanging time CurrentItem is still the category being left, so its view
            // model is the one whose pending edits are saved or discarded.
            CategoryItem categoryItem = (sender as ListCollectionView).CurrentItem as CategoryItem;
            DataServiceBasedViewModel<RobotManagerEntities> viewModel = categoryItem.ViewModel as DataServiceBasedViewModel<RobotManagerEntities>;
            // Categories whose view model is not a DataServiceBasedViewModel<RobotManagerEntities>
            // give null here and switch without a prompt.
            if (viewModel != null && viewModel.HasChanges)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show(Code.Globalization.GetLocalizedString("ConfigUnsavedChangesText"), Code.Globalization.GetLocalizedString("ConfigUnsavedChangesTitle"), MessageBoxButton.YesNo);
                // Yes saves and any other answer rejects; the switch goes ahead either way because
                // e.Cancel is never set.
                if (result == MessageBoxResult.Yes)
                {
                    viewModel.SaveChanges();
                }
                else
                {
                    viewModel.RejectChanges();
                }
            }
        }

        public void HidePasswordPopup()
        {
            if (PasswordPopup != null)
            {
                PasswordPopup.IsOpen = false;
            }
        }

        public void ShowPasswordPopup()
        {
            // Once logged in, the prompt is not reopened; before Loaded has run there is no popup
            // to open.
            if (PasswordPopup != null && !IsLoggedIn)
            {
                PasswordPopup.IsOpen = true;
            }
        }

        #endregion
    }
}
