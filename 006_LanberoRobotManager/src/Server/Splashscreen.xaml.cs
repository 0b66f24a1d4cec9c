/*
 * Splash window that, once loaded, shows the running assembly's major, minor and build numbers in
 * its version text block.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Interaktionslogik für Splashscreen.xaml
    /// </summary>
    public partial class Splashscreen : Window
    {
        public Splashscreen()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            this.VersionTextBlock.Text = String.Format("version {0}.{1} build {2}", ver.Major, ver.Minor, ver.Build);
        }

    }
}
