/*
 * Prompts for the administrator password and raises PasswordEnteredCorrectly when the entry equals
 * the AdministratorPassword of the GeneralConfigViewModel held by the DataContext's
 * ConfigViewModel. Clicking OK and releasing Enter both run the same check. A mismatch shows the
 * warning and empties the box, and the next key press hides the warning again. Loading the control
 * focuses the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    /// Interaction logic for AdminPasswordPopup.xaml
    /// </summary>
    public partial class AdminPasswordPopup : UserControl
    {
        public event EventHandler PasswordEnteredCorrectly;

        protected virtual void OnPasswordEnteredCorrectly()
        {
            // The delegate is copied to a local before the null test, so a handler removed in
            // between cannot leave the call made on null.
            EventHandler handler = PasswordEnteredCorrectly;
            if (handler != null) handler(this, new EventArgs());
        }

        public AdminPasswordPopup()
        {
            InitializeComponent();
        }

        private void OKButton1_Click(object sender, RoutedEventArgs e)
        {
            CheckPasswordInput();
        }

        private void CheckPasswordInput()
        {
            // Without a DataContext there is nothing to compare against, so the entry is ignored
            // and no warning appears.
            if (this.DataContext != null)
            {
                GeneralConfigViewModel vm = (this.DataContext as ConfigViewModel).GeneralConfigViewModel;
                if (PasswordBox1.Password == vm.AdministratorPassword)
                {
                    OnPasswordEnteredCorrectly();
                }

                if (PasswordBox1.Password != vm.AdministratorPassword)
                {
                    PasswordWrongTextBlock.Visibility = System.Windows.Visibility.Visible;
                    PasswordBox1.Password = "";
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(PasswordBox1);
        }

        private void PasswordBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (PasswordWrongTextBlock.Visibility == System.Windows.Visibility.Visible)
            {
                PasswordWrongTextBlock.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// The check runs on KeyUp, after KeyDown has already hidden any earlier warning, so a
        /// fresh mismatch can show it again.
        /// </summary>
        private void PasswordBox1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CheckPasswordInput();
            }
        }
    }
}
