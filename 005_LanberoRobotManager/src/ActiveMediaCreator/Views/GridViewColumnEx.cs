/*
 * Extends GridViewColumn with an identifier, a visibility flag and a stored width, all plain
 * values that raise no change notifications.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
    public class GridViewColumnEx : GridViewColumn
    {
        public string Id
        {
            get;
            set;
        }

        public bool IsVisible
        {
            get { return _IsVisible; }
            set { _IsVisible = value; }
        }

        public double WidthBackup
        {
            get;
            set;
        }

        private bool _IsVisible;


    }
}
