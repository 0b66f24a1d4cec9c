/*
 * One page of the configuration: its icon, view model, tab index, texts and whether it can be
 * chosen. ConfigViewModel changes items in place and then raises its Categories change.
 */
using System.Windows;
using System.Windows.Media;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class CategoryItem
    {
        public ImageSource Icon { get; set; }
        public object ViewModel { get; set; }
        public int TabIndex { get; set; }
        public bool IsEnabled { get; set; }
        public Visibility InactivityVisibility { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
