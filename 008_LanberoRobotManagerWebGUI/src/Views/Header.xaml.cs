/*
 * Code-behind for the header bar. On load it clears any fixed width, shows the assembly version
 * and binds the query/retrieve button to the application's main view model. Button clicks are
 * passed on through the ButtonClicked event to whatever hosts the header.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class Header : UserControl
    {
        #region Contruction / Initialization

        public Header()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ClearValue(WidthProperty);

            Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            VersionTextBlock.Text = String.Format("version {0}.{1} build {2}", ver.Major, ver.Minor, ver.Build);

            // Only this button gets MainViewModel as its context; the rest of the header keeps its
            // inherited DataContext.
            QueryRetrieveButton.DataContext = RobotManagerClient.MainViewModel;
        }

        #endregion
        #region Methods & Events

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The handler is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot cause a null invocation.
            RoutedEventHandler ev = ButtonClicked;
            if (ev != null)
            {
                ev(sender, e);
            }
        }

        #endregion
        #region Public Events

        public event RoutedEventHandler ButtonClicked;
        
        #endregion
    }
}
