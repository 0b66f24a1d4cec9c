/*
 * Code-behind for the robot device system status view; it only builds its markup content and, on
 * load, clears any fixed size so the control follows its container.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class RobotDeviceSystemStatusView : UserControl
    {
        /// <summary>
        /// constructor of a user GUI element 
        /// </summary>
        public RobotDeviceSystemStatusView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event handler that is being called when previously loaded elements are in visual tree of
        /// the user GUI element.
        /// </summary>
        /// <param name="sender">Object from which the event is sent</param>
        /// <param name="e">Event-related arguments</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the locally set Width and Height lets the parent's layout size the control
            // instead of keeping a fixed size.
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);
        }
    }
}
