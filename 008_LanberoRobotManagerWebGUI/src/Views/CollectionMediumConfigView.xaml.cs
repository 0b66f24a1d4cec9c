/*
 * Lists AE titles, each row with buttons that open its collection medium cover or password
 * printout label template in the label editor. Because the buttons sit in the ListView item
 * template, each handler gets its AETitle from the button's DataContext and opens that row's
 * template path, or shows a message when the row has no such label. When loaded, the control
 * clears any fixed Width and Height so it sizes through layout.
 */
using System.Windows;
using System.Windows.Controls;
using Lanbero.RobotManager.WebGUI.Code;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    /// Interaction logic for CollectionMediumConfigView.xaml
    /// </summary>
    public partial class CollectionMediumConfigView : UserControl
    {
        public CollectionMediumConfigView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ClearValue(UserControl.WidthProperty);
            this.ClearValue(UserControl.HeightProperty);
        }

        // XAML event handler
        private void EditLabelTemplateFileButton_Click(object sender, RoutedEventArgs e)
        {
            // Inside the item template the button's DataContext is the row's AETitle, so each
            // click acts on its own row rather than on the list's selection.
            AETitle _AETitle = (sender as Button).DataContext as AETitle;
            if (_AETitle.CollectionMediumCover != null)
            {
                string filePath = _AETitle.CollectionMediumCover.LabelFilePath;
                OpenLabelEditor.OpenWithFile(filePath);
            }
            else
            {
                System.Windows.MessageBox.Show("No label-template-file selected.");
            }
        }

        // XAML event handler
        private void EditPasswordPrintoutLabelFileButton_Click(object sender, RoutedEventArgs e)
        {
            AETitle _AETitle = (sender as Button).DataContext as AETitle;
            // A row without a password printout label gets the same message as one without a cover
            // label.
            if (_AETitle.CollectionMediumPasswordPrintoutLabel != null)
            {
                string filePath = _AETitle.CollectionMediumPasswordPrintoutLabel.LabelFilePath;
                OpenLabelEditor.OpenWithFile(filePath);
            }
            else
            {
                System.Windows.MessageBox.Show("No label-template-file selected.");
            }
        }
    }
}
