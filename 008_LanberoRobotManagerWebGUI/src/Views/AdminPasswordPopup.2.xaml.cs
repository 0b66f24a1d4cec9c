/*
 * Shows a password prompt that checks the entered password through the ConfigViewModel set as its
 * DataContext and raises PasswordEnteredCorrectly when it is accepted, so the hosting view can
 * reveal the settings it hides.
 */
using System;
using System.Windows.Controls;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    /// Interaction logic for AdminPasswordPopup.xaml
    /// </summary>
    public partial class AdminPasswordPopup : UserControl
    {
        public event EventHandler PasswordEnteredCorrectly;

        public AdminPasswordPopup()
        {
            InitializeComponent();
        }

        private void LoginButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // DoLogin on the shared ConfigViewModel decides whether the password is accepted; a
            // rejected password is cleared so the user must type it again.
            if ((DataContext as ConfigViewModel).DoLogin(PasswordBox.Password))
            {
                if( PasswordEnteredCorrectly != null )
                    PasswordEnteredCorrectly(this, new EventArgs());
            }
            else
            {
                System.Windows.MessageBox.Show("Please enter password again");
                PasswordBox.Password = "";
            }
        }

        private void PasswordBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Login can only be attempted with at least one character entered, so an empty
            // password is not sent from this button.
            LoginButton.IsEnabled = (PasswordBox.Password.Length > 0);
        }
    }
}
