/*
 * Code-behind of the backup medium layout; when loaded it drops any fixed size so the control
 * sizes through layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    /// Interaction logic for BackupMediumConfigView.xaml
    /// </summary>
    public partial class BackupMediumConfigView : UserControl
    {
        public BackupMediumConfigView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clearing the local Width and Height lets the container and layout decide the size
            // instead of fixed values.
            this.ClearValue(UserControl.WidthProperty);
            this.ClearValue(UserControl.HeightProperty);
        }

    }
}
