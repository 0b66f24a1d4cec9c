/*
 * Two WPF user controls that, once their Loaded event fires, clear any fixed Width and Height so
 * layout sizes them to their content. The error control's string properties pass straight through
 * to named text blocks from its markup, and the details flag maps a bool onto the expander's
 * visibility.
 */
namespace Lanbero.RobotManager.WebGUI.Views {
    public partial class ConnectionErrorView : System.Windows.Controls.UserControl {
        public ConnectionErrorView() {
            // This must run before any property is used, because the named text blocks and
            // expander stay null until the markup is loaded.
            this.InitializeComponent();
        }
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // ClearValue drops the local size set in markup, so the value falls back to style or
            // default; until Loaded, the design size holds.
            base.ClearValue(System.Windows.FrameworkElement.WidthProperty);
            base.ClearValue(System.Windows.FrameworkElement.HeightProperty);
        }
        public string HeaderText {
            get {
                return HeaderTextBlock.Text;
            }
            set {
                HeaderTextBlock.Text = value;
            }
        }
        public string ErrorText {
            get {
                return ErrorTextBlock.Text;
            }
            set {
                ErrorTextBlock.Text = value;
            }
        }
        public bool IsDetailsButtonVisible {
            get {
                // Both Hidden and Collapsed read as false here.
                return (DetailsButton.Visibility) == (System.Windows.Visibility.Visible);
            }
            set {
                // Collapsed, unlike Hidden, frees the expander's layout space, so the stack closes
                // up under the error text.
                DetailsButton.Visibility = (value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            }
        }
        public string DetailedErrorText {
            get {
                return DetailedErrorTextBlock.Text;
            }
            set {
                DetailedErrorTextBlock.Text = value;
            }
        }
    }
}

namespace Lanbero.RobotManager.WebGUI.Views {
    public partial class DialogView : System.Windows.Controls.UserControl {
        public DialogView() {
            this.InitializeComponent();
        }
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // Same sizing reset as the error control: only the local values are removed.
            base.ClearValue(System.Windows.FrameworkElement.WidthProperty);
            base.ClearValue(System.Windows.FrameworkElement.HeightProperty);
        }
    }
}
