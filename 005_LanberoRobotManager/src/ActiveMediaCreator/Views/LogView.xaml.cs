/*
 * Code-behind of the log page (no logic of its own).
 */
using System.Windows.Controls;

namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
    public partial class LogView : UserControl
    {
        public LogView()
        {
            InitializeComponent();
        }
    }
}
