/*
 * Refreshes the log while the control is visible, using a two-second DispatcherTimer that is
 * created once and started or stopped as visibility changes. Each tick, and each time the control
 * is shown, asks the LogViewModel in DataContext for new items, but only while the server reports
 * that it is running.
 */
using System;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows;
using Lanbero.RobotManager.WebGUI.ViewModels;

namespace Lanbero.RobotManager.WebGUI.Views {
  public partial class LogView {
    private DispatcherTimer RefreshTimer { get; set; }


    public LogView() {
      this.InitializeComponent();

      RefreshTimer = new DispatcherTimer();
      RefreshTimer.Tick += new EventHandler(RefreshTimerTick);
      RefreshTimer.Interval = TimeSpan.FromSeconds(2);

      this.IsVisibleChanged += LogPage_IsVisibleChanged;
    }


    private void UserControl_Loaded(object sender, RoutedEventArgs e) {
      // Sets the current culture as the language for this control, so bindings here format dates
      // and numbers with it instead of the WPF default.
      this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
    }


    private void RefreshTimerTick(object sender, EventArgs e) {
      LogViewModel viewModel = this.DataContext as LogViewModel;

      // If DataContext is null or of another type, the tick does nothing, but the timer keeps
      // running.
      if (viewModel != null) {
        if (RobotManagerClient.IsServerRunning == true) {
          viewModel.FetchNewLogItems();
        }
      }
    }


    private void LogPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
      // Fetches at once when the control is shown, so entries appear without waiting for the first
      // two-second tick.
      if ((bool)e.NewValue) {
        LogViewModel viewModel = this.DataContext as LogViewModel;

        if (viewModel != null) {
          if (RobotManagerClient.IsServerRunning == true) {
            viewModel.FetchNewLogItems();
          }
        }

        RefreshTimer.Start();
      }
      else {
        // Stopping while hidden means no fetches happen while the control is not visible.
        RefreshTimer.Stop();
      }
    }
  }
}
