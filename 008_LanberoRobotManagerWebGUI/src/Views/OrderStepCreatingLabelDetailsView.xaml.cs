/*
 * Label step details view whose button opens the label file of the bound Medium in the program
 * registered for its type, or tells the user the file no longer exists.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    using Lanbero.Library;
    using Lanbero.RobotManager.WebGUI.DataServiceProxy;

    public partial class OrderStepCreatingLabelDetailsView : UserControl
    {
        #region Constructors

        public OrderStepCreatingLabelDetailsView()
        {
            InitializeComponent();
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string filePath = (((sender as Button).DataContext) as Medium).LabelFilePath;
            // The file is checked just before opening, so only an existing file is handed to the
            // shell with the open verb.
            if (File.Exists(filePath))
            {
                // Open file by using the ExternalFunctions
                ExternalFunctions.ShellExecute(0, "open", filePath, "", "", 5);
            }
            else
            {
                MessageBox.Show("Label-File does not exist any more.");
            }
        }
    }
}
