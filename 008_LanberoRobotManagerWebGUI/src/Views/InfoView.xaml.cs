/*
 * Shows the executing assembly's version and the current year when the control loads. A button
 * starts the OnlineSupport.exe tool, which is looked for in a Utilities folder beside that
 * assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows;

namespace Lanbero.RobotManager.WebGUI.Views {

  public partial class InfoView : UserControl {
    public InfoView() {
      this.InitializeComponent();
    }


    private void UserControl_Loaded(object sender, RoutedEventArgs e) {
      Version version = Assembly.GetExecutingAssembly().GetName().Version;
      VersionTextBlockRun.Text = String.Format("{0}.{1} build {2}", version.Major, version.Minor, version.Build);
      // Uses the local clock, so the year changes only when the control is loaded again.
      YearNowTextBlockRun.Text = DateTime.Now.Year.ToString() + ".";
    }


    private void OnlineSupportButton_Click(object sender, RoutedEventArgs e) {
      String executeFileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Utilities\OnlineSupport.exe");
      String arguments = String.Format("\"{0}\"", executeFileName);
      // If the file is missing, the click does nothing and shows no message.
      if (File.Exists(executeFileName)) {
        using (Process.Start(arguments)) { }
      }
    }
  }
}
