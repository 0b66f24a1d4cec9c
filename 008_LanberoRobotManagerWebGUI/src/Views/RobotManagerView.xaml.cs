/*
 * Code-behind for the main robot manager view. The header's buttons name their page in their Tag:
 * that page is shown and the others are collapsed. The settings page is built on its first visit
 * (its load opens the admin password prompt), and its prompt is hidden while another page is shown.
 * The query/retrieve button starts the ActiveMediaCreator installed beside this program.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Lanbero.RobotManager.WebGUI.ViewModels;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class RobotManagerView : UserControl
    {
        public RobotManagerView()
        {
            InitializeComponent();
        }

        private void HeaderButtonClicked(object sender, RoutedEventArgs e)
        {
            string page = (sender as FrameworkElement).Tag as string;
            if (page == "QueryRetrieve")
            {
                string program = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Lanbero.RobotManager.ActiveMediaCreator.exe");
                if (File.Exists(program))
                {
                    Process.Start(program);
                }
                return;
            }

            if (page == "Settings" && SettingsPage.Content == null)
            {
                SettingsPage.Content = new ConfigView { DataContext = (DataContext as RobotManagerViewModel).ConfigViewModel };
            }
            foreach (FrameworkElement element in new FrameworkElement[] { OrdersPage, SettingsPage, PasswordsPage, LogPage, InfoPage })
            {
                element.Visibility = element.Name == page + "Page" ? Visibility.Visible : Visibility.Collapsed;
            }

            ConfigView configView = SettingsPage.Content as ConfigView;
            if (configView != null)
            {
                if (page == "Settings")
                {
                    configView.ShowPasswordPopup();
                }
                else
                {
                    configView.HidePasswordPopup();
                }
            }
        }
    }
}
