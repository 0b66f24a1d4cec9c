/*
 * Closes the splash window once its Loaded storyboard finishes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Lanbero.LabelEditor.View
{
    /// <summary>
    /// Interaction logic for Splashscreen.xaml
    /// </summary>
    public partial class Splashscreen : Window
    {
        public Splashscreen()
        {
            InitializeComponent();
        }

        private void onLoadedGloss_Completed(object sender, EventArgs e)
        {
            // The storyboard fades the gloss point in and back out over two seconds, then this
            // blocks the UI thread for half a second before closing.
            System.Threading.Thread.Sleep(500);
            //verstecken
            this.Close();
        }
    }
}
