using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Diagnostics;

namespace Lanbero.LabelEditor.View
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Bugfix. Width and height vs minWidth and minHeight.
            this.ClearValue(Window.WidthProperty);
            // Once Width and Height are cleared, SizeToContent from the XAML sizes the window,
            // while MinWidth and MinHeight keep it at least 480 by 440.
            this.ClearValue(Window.HeightProperty);

            var currentAssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            VersionTextBlockRun.Text = String.Format("{0}.{1} build {2}", currentAssemblyVersion.Major, currentAssemblyVersion.Minor, currentAssemblyVersion.Build);

            // The year comes from the local clock and is followed by a period.
            YearNowTextBlockRun.Text = DateTime.Now.Year.ToString() + ".";
        }

        private void OnlineSupportButton_Click(object sender, RoutedEventArgs e)
        {

            string onlineSupportPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), System.IO.Path.Combine("Utilities", @"OnlineSupport.exe"));
            // The path is wrapped in double quotes, so Process.Start receives it as a single
            // quoted file name.
            string command = String.Format(@"""{0}""", onlineSupportPath);

            // When the file is absent the click does nothing.
            if (File.Exists(onlineSupportPath))
            {
                Process.Start(command);
            }
        }
    }
}
