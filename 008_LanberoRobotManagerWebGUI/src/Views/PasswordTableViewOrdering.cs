/*
 * Code-behind for the password list view that sets the view's language on load and refreshes the
 * PasswordTableViewModel each time visibility changes. It also drives the context menu: the
 * print-label item is enabled only when a row is selected, and clicking it passes the selected
 * Password to the view model's PrintQuery.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class PasswordTableView : UserControl
    {
        #region Construction / Initialization

        public PasswordTableView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The view takes the IETF tag of the current culture, so bindings format dates and
            // numbers for the user's culture rather than WPF's default en-US.
            this.Language = XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
        }

        /// <summary>
        /// This runs on both showing and hiding, so Refresh runs on every switch; it does nothing
        /// when DataContext is not a PasswordTableViewModel.
        /// </summary>
        void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = this.DataContext as PasswordTableViewModel;
            if (viewModel != null)
                viewModel.Refresh();
        }

        #endregion
        #region Methods & Events

        void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The item is disabled when the list is empty or nothing is selected.
            PrintLabelMenuItem.IsEnabled = PasswordListView.HasItems && (PasswordListView.SelectedItem != null);
        }

        private void PrintLabelMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The click applies the same test as the menu opening. A selected item that is not a
            // Password is ignored.
            if (PasswordListView.HasItems && (PasswordListView.SelectedItem != null))
            {
                var password = PasswordListView.SelectedItem as Password;
                if (password != null)
                {
                    var viewModel = this.DataContext as PasswordTableViewModel;
                    if (viewModel != null)
                        viewModel.PrintQuery(password);
                }
            }
        }

        #endregion
    }
}
