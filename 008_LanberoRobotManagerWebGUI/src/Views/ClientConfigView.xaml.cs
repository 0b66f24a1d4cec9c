/*
 * Sets up the client configuration screen: on load it drops any fixed size, and each of its two
 * edit buttons takes the client currently selected in the view model's Clients view and opens that
 * client's cover label or password printout label file in the label editor. When the current item
 * is not a Client, such as when nothing is selected, a message is shown instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.WebGUI.ViewModels;
using System.Windows.Controls.Primitives;
using Lanbero.RobotManager.WebGUI.Code;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class ClientConfigView : UserControl
    {
        public ClientConfigView()
        {
            InitializeComponent();

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(ViewDataContextChanged);
        }

        private ClientConfigViewModel ViewModel => DataContext as ClientConfigViewModel;

        private void ViewLoaded(object sender, RoutedEventArgs e)
        {
            // reset size
            ClearValue(WidthProperty);
            // ClearValue removes the local Width and Height values, so the control's size falls
            // back to any style or default.
            ClearValue(HeightProperty);

        }

        private void ViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void EditLabelFileButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = (sender as Button).DataContext as ClientConfigViewModel;

            // The type test fails for both a null current item and an item of another type, so the
            // cast below yields a Client here.
            if (vm.Clients.CurrentItem is Client)
            {
                var filepath = ((sender as Button).DataContext as ClientConfigViewModel).Clients.CurrentItem;

                var labeltemplatefile = (filepath as Client).MediumCover.LabelFilePath;

                OpenLabelEditor.OpenWithFile(labeltemplatefile);
            }
            else
            {
                MessageBox.Show("No label-template-file selected.");
            }
        }

        private void EditPasswordPrintoutLabelFileButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = (sender as Button).DataContext as ClientConfigViewModel;

            if (vm.Clients.CurrentItem is Client)
            {
                var filepath = ((sender as Button).DataContext as ClientConfigViewModel).Clients.CurrentItem;

                // This is the same flow as the cover button, except that it reads the password
                // printout label's template path.
                var labeltemplatefile = (filepath as Client).MediumPasswordPrintoutLabel.LabelFilePath;

                OpenLabelEditor.OpenWithFile(labeltemplatefile);
            }
            else
            {
                MessageBox.Show("No label-template-file selected.");
            }
        }
    }
}
