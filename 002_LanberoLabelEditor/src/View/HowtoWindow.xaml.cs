/*
 * Help window with short instructions for each kind of label item.
 */
using System.Windows;

namespace Lanbero.LabelEditor.View
{
    public partial class HowtoWindow : Window
    {
        public HowtoWindow()
        {
            InitializeComponent();
        }
    }
}
