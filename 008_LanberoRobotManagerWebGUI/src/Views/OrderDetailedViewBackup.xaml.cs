/*
 * Clears the local DataContext, Width and Height when the control loads, so it takes these values
 * from its parent and from layout and not from values set on the control itself.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
    #region Using Directives
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    #endregion

    public partial class OrderDetailedViewBackup : UserControl
    {
        public OrderDetailedViewBackup()
        {
            InitializeComponent();
        }

        #region Expand/Collapse functionality

        public void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext has to be cleared here because the XAML-Designer assigns a not-existing name space.
            ClearValue(DataContextProperty);

            // Without a local size the control sizes to its container instead of a fixed width and
            // height.
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);
        }

        #endregion
    }
}
