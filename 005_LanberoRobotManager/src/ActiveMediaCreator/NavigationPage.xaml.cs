/*
 * Swaps the view shown in ContentPlaceholder when a header button is clicked: the clicked
 * element's Name picks a resource key, that resource becomes the content, and it then takes
 * keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace Lanbero.RobotManager.ActiveMediaCreator
{
    public partial class NavigationPage : Page
    {
        public NavigationPage()
        {
            // Must run before any click handler, because it creates the ContentPlaceholder field
            // that the handler writes to.
            InitializeComponent();
        }

        private void Header_ButtonClicked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            // A name not listed below matches no case, so the current view stays.
            switch (element.Name)
            {
                case "HomeButton":
                    // FindResource throws if no resource with this key is found up the element
                    // tree.
                    this.ContentPlaceholder.Content = this.FindResource("DicomQueryView");
                    (this.ContentPlaceholder.Content as FrameworkElement).Focus();
                    break;
                case "ConfigurationButton":
                    ContentPlaceholder.Content = this.FindResource("ConfigurationView");
                    (this.ContentPlaceholder.Content as FrameworkElement).Focus();
                    break;
                case "MoveJobListButton":
                    this.ContentPlaceholder.Content = this.FindResource("MoveJobListView");
                    (this.ContentPlaceholder.Content as FrameworkElement).Focus();
                    break;
                case "LogButton":
                    this.ContentPlaceholder.Content = this.FindResource("LogView");
                    (this.ContentPlaceholder.Content as FrameworkElement).Focus();
                    break;
            }

        }
    }
}
