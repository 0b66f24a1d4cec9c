/*
 * Compiling step details view whose button opens, in Explorer, the image directory of the Medium
 * bound to that button, or reports that the directory is gone.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics;

    using Lanbero.RobotManager.WebGUI.DataServiceProxy;

    public partial class OrderStepCompilingDetailsView : UserControl
    {
        #region Constructors

        public OrderStepCompilingDetailsView()
        {
            InitializeComponent();
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext must be a Medium, as in a per-medium item template, so each
            // medium's button opens its own path.
            string mediumImagePath = (((sender as Button).DataContext) as Medium).MediumImagePath;
            if (Directory.Exists(mediumImagePath))
            {
                Process.Start("explorer.exe", mediumImagePath);
            }
            else
            {
                if (Directory.Exists(mediumImagePath) == false)
                {
                    MessageBox.Show("Directory does not exist any more.");
                }
            }
        }
    }
}
