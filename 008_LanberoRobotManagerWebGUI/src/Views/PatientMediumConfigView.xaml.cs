/*
 * Code-behind for the patient medium settings. On load it clears any fixed width and height so the
 * control sizes to its container. Two buttons each open the label editor with a template file
 * taken from the AETitle bound to that button: one for the cover template and one for the password
 * printout label. When the matching template is not assigned, a message box is shown instead of
 * opening the editor.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using System.Windows;
using Lanbero.RobotManager.WebGUI.ViewModels;
using log4net;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class PatientMediumConfigView : UserControl
    {
        #region Construction / Initialization

        public PatientMediumConfigView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing the locally set Width and Height lets the layout stretch the control
            // instead of keeping a fixed size.
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);
        }

        /// <summary>
        /// Eventhandler for click on edit label template button. Starts the label editor for the corresponding template.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditCoverFormatButton_Click(object sender, RoutedEventArgs e)
        {
            // The template is read from the AETitle that is the clicked button's DataContext. Only
            // when a cover template is assigned is its LabelFilePath handed to the editor.
            if (((sender as Button).DataContext as AETitle).PatientMediumCover != null)
            {
                var path = ((sender as Button).DataContext as AETitle).PatientMediumCover.LabelFilePath;
                Code.OpenLabelEditor.OpenWithFile(path);
            }
            else MessageBox.Show("No label-template-file selected.");
        }

        /// <summary>
        /// Eventhandler for click on edit label template button. Starts the label editor for the corresponding template.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditPasswordPrintoutLabelButton_Click(object sender, RoutedEventArgs e)
        {
            // This works like the cover button but uses the password printout label template of
            // the same AETitle.
            if (((sender as Button).DataContext as AETitle).PatientMediumPasswordPrintoutLabel != null)
            {
                var path = ((sender as Button).DataContext as AETitle).PatientMediumPasswordPrintoutLabel.LabelFilePath;
                Code.OpenLabelEditor.OpenWithFile(path);
            }
            else MessageBox.Show("No label-template-file selected.");
        }

        #endregion
    }        
}
