/*
 * Burning step details view whose code only builds the control from its XAML and adds no logic.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using Lanbero.Library;
    using Lanbero.RobotManager.WebGUI.DataServiceProxy;

    public partial class OrderStepBurningDetailsView : UserControl
    {
        public OrderStepBurningDetailsView()
        {
            InitializeComponent();
        }
    }
}
