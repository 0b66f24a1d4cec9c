/*
 * Code-behind for the main robot manager view; it only runs InitializeComponent to build its
 * markup content and holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Shapes;
using Lanbero.RobotDevice.Device;
using Lanbero.RobotManager.WebGUI.ViewModels;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class RobotManagerView : UserControl
    {
        public RobotManagerView()
        {
            InitializeComponent();
        }
    }
}
