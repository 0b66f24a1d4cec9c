/*
 * Only loads the XAML-defined content, so everything this view shows comes from its markup and
 * bindings.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Lanbero.RobotManager.WebGUI.Code;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    ///     Logique d'interaction pour DicomReceiverStatusView.xaml
    /// </summary>
    public partial class DicomReceiverStatusView : UserControl
    {
        public DicomReceiverStatusView()
        {
            InitializeComponent();
        }
    }
}
