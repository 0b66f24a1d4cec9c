/*
 * Code-behind of the move jobs page (no logic of its own).
 */
using System.Windows.Controls;

namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
    public partial class MoveJobListView : UserControl
    {
        public MoveJobListView()
        {
            InitializeComponent();
        }
    }
}
