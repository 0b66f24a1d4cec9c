using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Microsoft.Win32;
using Lanbero.RobotManager.TrayIcon.Code;
using Cursors = System.Windows.Input.Cursors;
using Mouse = System.Windows.Input.Mouse;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace Lanbero.RobotManager.TrayIcon
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : System.Windows.Application
  {
    /// <summary>
    /// Created in OnStartup. It polls the service and raises PropertyChanged, and those changes
    /// drive the icon, tooltip and balloons.
    /// </summary>
    public RobotManagerServiceViewModel ServiceViewModel { get; private set; }
    /// <summary>
    /// Kept for the whole process lifetime. While this process owns it, any instance started later
    /// shuts down at once in OnStartup.
    /// </summary>
    private Mutex SingleInstanceMutex;

    private ContextMenuStrip ContextMenu { get; set; }
    private ToolStripMenuItem StartServerMenuItem { get; set; }
    private ToolStripMenuItem StopServerMenuItem { get; set; }
    private ToolStripMenuItem ShowServerLogMenuItem { get; set; }
    private ToolStripMenuItem ShowGuiExeMenuItem { get; set; }
    private ToolStripMenuItem ExitMenuItem { get; set; }
    private Icon NoConnectionIcon { get; set; }
    private Icon DeviceOKIcon { get; set; }
    private Icon DeviceOKDataIcon { get; set; }
    private Icon DeviceErrorIcon { get; set; }
    private Icon DeviceErrorDataIcon { get; set; }
    private Icon DemoExpiredIcon { get; set; }
    
    /// <summary>
    /// Top-Level NotifyIcon-Object to display Tray-Icon and display balloon-hints.
    /// </summary>
    public NotifyIcon NotifyIcon { get; private set; }
    /// <summary>
    /// Install folder read from the registry, or this assembly's folder if the read fails. Used as
    /// the drive root for the log path and as the folder holding the GUI executable.
    /// </summary>
    private string MainDir { get; set; }

    /// <summary>
    /// Picks one icon in this order of precedence: no connection, then expired demo, then error,
    /// then OK. The error and OK cases each split on whether there are active associations.
    /// Example: connected, not expired, ErrorCode "No Error" and 2 associations gives
    /// DeviceOKDataIcon; any other non-empty ErrorCode with 0 associations gives DeviceErrorIcon.
    /// </summary>
    private void UpdateIcon()
    {
      var status = ServiceViewModel.ServiceStatus;

      if (!ServiceViewModel.IsConnected)
      {
        NotifyIcon.Icon = NoConnectionIcon;
        return;
      }

      // ServiceStatus may be null before the first status arrives. Null counts as not expired and
      // as zero associations, here and in the checks below.
      if (status != null && status.HasDemoExpired)
      {
        NotifyIcon.Icon = DemoExpiredIcon;
        return;
      }

      // A null or empty code and the literal "No Error" both count as no error.
      bool hasError = 
        !string.IsNullOrEmpty(ServiceViewModel.ErrorCode) && 
        ServiceViewModel.ErrorCode != "No Error";

      if (hasError)
      {
        if (status != null && status.NumberOfActiveAssociations > 0)
        {
          NotifyIcon.Icon = DeviceErrorDataIcon;
          return;
        }

        NotifyIcon.Icon = DeviceErrorIcon;
        return;
      }

      if (status != null && status.NumberOfActiveAssociations > 0)
      {
        NotifyIcon.Icon = DeviceOKDataIcon;
        return;
      }

      NotifyIcon.Icon = DeviceOKIcon;
    }

    /// <summary>
    /// Reads MainDir from the product's key under HKEY_LOCAL_MACHINE, opened read-only. If the key
    /// is missing or the read throws, it shows an error balloon and falls back to the folder of the
    /// running assembly. The balloon needs NotifyIcon to exist, which is why OnStartup calls this
    /// only after creating it.
    /// </summary>
    private string GetMainDirFromRegistry()
    {
      var currentAssembly = Assembly.GetExecutingAssembly();
      try
      {
        var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TORVOLIN\RobotManager 3", false);
        if (registryKey != null)
        {
          var mainDir = (string)registryKey.GetValue("MainDir");
          if (mainDir != null)
          {
            return mainDir;
          }
        }

        var error = string.Format("Failed to read 'MainDir' value from registry: Value 'MainDir' not found.");
        (Current as App).NotifyIcon.ShowBalloonTip(9999, "Missing Registry Value", error, ToolTipIcon.Error);
      }
      catch
      {
        var error = string.Format("Failed to read 'MainDir' value from registry");
        (Current as App).NotifyIcon.ShowBalloonTip(9999, "Missing Registry Value", error, ToolTipIcon.Error);
      }
      return Path.GetDirectoryName(currentAssembly.Location);
    }

    /// <summary>
    /// A left-click re-shows the current error code in a balloon titled with the brand type. With
    /// no error code, a left-click does nothing; right-clicks open the context menu.
    /// </summary>
    private void NotifyIcon_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left && !string.IsNullOrEmpty(ServiceViewModel.ErrorCode))
      {
        NotifyIcon.ShowBalloonTip(9999,
            ServiceViewModel.BrandType,
            ServiceViewModel.ErrorCode,
            ToolTipIcon.Error);
      }
    }

    private void StartServerClicked(object sender, EventArgs e)
    {
      // The wait cursor covers the synchronous service call, and the finally block restores it
      // even if the call throws.
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        ServiceViewModel.StartService();
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    private void StopServerClicked(object sender, EventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        ServiceViewModel.StopService();
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>
    /// Builds the log path from a common data folder chosen by OS (on Windows 7 under the drive
    /// root of MainDir).
    /// Only Windows 7, Vista and XP are mapped. For any other value rootDataDir stays empty, so the
    /// path is the relative "Logs\..." and is resolved against the current directory. Example:
    /// MainDir on drive C: under Windows 7 gives C:\ProgramData\&lt;product folder&gt;\Logs\&lt;log
    /// name&gt;.
    /// </summary>
    private void ShowServerLogClicked(object sender, EventArgs e)
    {
      var rootDataDir = "";

      if (OSDetection.OSVersion == OSVersionEnum.Win7) 
      {
          rootDataDir = Path.Combine(Path.GetPathRoot(MainDir), @"ProgramData\Norretec Robot Manager 3");
      }

      if (OSDetection.OSVersion == OSVersionEnum.WinVista || OSDetection.OSVersion == OSVersionEnum.WinXP)
      {
          rootDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Norretec Robot Manager 3");
      }

      var filename = Path.Combine(rootDataDir, "Logs", "Lanbero.RobotManager.Server.log");

      if (File.Exists(filename))
      {
        // Process.Start on a .log path opens it with the program the shell associates with that
        // extension.
        Process.Start(filename);
      }
      else
      {
        var error = string.Format("Log file {0} not found.", filename);
        (Current as App).NotifyIcon.ShowBalloonTip(9999, "Log file not found", error, ToolTipIcon.Error);
      }
    }

    private void StartGuiExeClicked(object sender, EventArgs e)
    {
      var filename = Path.Combine(MainDir, "Lanbero.RobotManager.WebGui.exe");
      if (File.Exists(filename))
      {
        Process.Start(filename);
      }
      else
      {
        var error = string.Format("Robot Manager {0} not found.", filename);
        (Current as App).NotifyIcon.ShowBalloonTip(9999, "Robot Manager not found", error, ToolTipIcon.Error);
      }
    }

    private void ExitClicked(object sender, EventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        // Shutdown leads to OnExit, which hides the icon and stops polling.
        Shutdown();
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>
    /// Runs on whatever thread raises PropertyChanged. The startup worker thread also calls it
    /// directly.
    /// </summary>
    private void ServiceViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "IsConnected":
          if (ServiceViewModel.IsConnected)
          {
            var text = "RobotManager 3 running";
            NotifyIcon.ShowBalloonTip(1000, "RobotManager 3 service", text, ToolTipIcon.Info);
            NotifyIcon.Text = text;
          }
          else
          {
            var text = "RobotManager 3 down";
            NotifyIcon.ShowBalloonTip(1000, "RobotManager 3 service", text, ToolTipIcon.Warning);
            NotifyIcon.Text = text;
          }
          // The icon is refreshed on every connection change, not only when ServiceStatus changes.
          UpdateIcon();
          break;

        // Only the expired case is announced. A change back to not expired shows nothing and
        // leaves the tooltip text as it was.
        case "HasDemoExpired":
          if (ServiceViewModel.HasDemoExpired)
          {
            var text = "This is a time limited version. Version has expired.";
            NotifyIcon.ShowBalloonTip(1000, "RobotManager 3 service", text, ToolTipIcon.Info);
            NotifyIcon.Text = text;
          }
          break;

        case "ServiceStatus":
          UpdateIcon();
          break;
      }
    }

    /// <summary>
    /// Limits the service-status error balloon to one per streak of failures. It is cleared by the
    /// first failure and set again by the next success.
    /// </summary>
    private bool ShowGetServiceStatusError = true;

    /// <summary>
    /// Runs each time the menu opens and queries the Windows service state. Start is enabled only
    /// when the service is Stopped and Stop only when it is Running; pending states or a failed
    /// query disable both.
    /// </summary>
    private void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      ServiceControllerStatus? result = null;

      try
      {
        result = ServiceViewModel.GetServiceStatus();
        ShowGetServiceStatusError = true;
        StartServerMenuItem.ToolTipText = "";
        StopServerMenuItem.ToolTipText = "";
      }
      catch (Exception ex)
      {
        if (ShowGetServiceStatusError)
        {
          // Tooltips are set only on the first failure in a streak. Later failures leave them as
          // they are until a success clears them.
          ShowGetServiceStatusError = false;
          NotifyIcon.ShowBalloonTip(9999, "Robot Manager Service", ex.Message, ToolTipIcon.Error);
          StartServerMenuItem.ToolTipText = string.Format("Robot Manager Service unavailable - {0}", ex.Message);
          StopServerMenuItem.ToolTipText = string.Format("Robot Manager Service unavailable - {0}", ex.Message);
        }
      }

      StartServerMenuItem.Enabled = result.HasValue && result.Value == ServiceControllerStatus.Stopped;
      StopServerMenuItem.Enabled = result.HasValue && result.Value == ServiceControllerStatus.Running;
    }

    /// <summary>
    /// Order matters here: NotifyIcon is created before GetMainDirFromRegistry, because that method
    /// may show a balloon through it.
    /// </summary>
    protected override void OnStartup(StartupEventArgs e)
    {
      bool createdNew;
      // Requests initial ownership of a named, system-wide mutex. createdNew is false when another
      // process already holds that name.
      SingleInstanceMutex = new Mutex(true, "RobotManager 3 TrayIcon", out createdNew);
      if (!createdNew)
      {
        this.Shutdown();
        return;
      }

      base.OnStartup(e);

      // The pack URIs load the .ico files that are compiled into this assembly as WPF resources.
      NoConnectionIcon = new Icon(GetResourceStream(new Uri("pack://application:,,,/Icons/NoConnection.ico")).Stream);
      DeviceOKIcon = new Icon(GetResourceStream(new Uri("pack://application:,,,/Icons/DeviceOK.ico")).Stream);
      DeviceOKDataIcon = new Icon(GetResourceStream(new Uri("pack://application:,,,/Icons/DeviceOKData.ico")).Stream);
      DeviceErrorIcon = new Icon(GetResourceStream(new Uri("pack://application:,,,/Icons/DeviceError.ico")).Stream);
      DeviceErrorDataIcon = new Icon(GetResourceStream(new Uri("pack://application:,,,/Icons/DeviceErrorData.ico")).Stream);
      DemoExpiredIcon = new Icon(GetResourceStream(new Uri("pack://application:,,,/Icons/DemoExpired.ico")).Stream);

      NotifyIcon = new NotifyIcon();
      // Shows the no-connection icon until polling reports otherwise.
      NotifyIcon.Icon = NoConnectionIcon;
      NotifyIcon.Visible = true;

      MainDir = GetMainDirFromRegistry();

      ContextMenu = new ContextMenuStrip();
      // Menu item states are worked out only when the menu opens, not on every poll.
      ContextMenu.Opening += ContextMenu_Opening;

      StartServerMenuItem = new ToolStripMenuItem("Start RobotManager service", null, StartServerClicked);
      StopServerMenuItem = new ToolStripMenuItem("Stop RobotManager service", null, StopServerClicked);
      ShowServerLogMenuItem = new ToolStripMenuItem("Show Server Log", null, ShowServerLogClicked);
      ShowGuiExeMenuItem = new ToolStripMenuItem("Start Robot Manager", null, StartGuiExeClicked);

      ExitMenuItem = new ToolStripMenuItem("Exit", null, ExitClicked);

      ContextMenu.Items.Add(StartServerMenuItem);
      ContextMenu.Items.Add(StopServerMenuItem);
      ContextMenu.Items.Add(ShowServerLogMenuItem);
      ContextMenu.Items.Add(ShowGuiExeMenuItem);
      // The "-" text adds a separator line before Exit.
      ContextMenu.Items.Add("-");
      ContextMenu.Items.Add(ExitMenuItem);

      NotifyIcon.ContextMenuStrip = ContextMenu;
      NotifyIcon.MouseUp += NotifyIcon_MouseUp;

      try
      {
        ServiceViewModel = new RobotManagerServiceViewModel(new Uri("http://127.0.0.1:3333/RobotManager/"));
        // Sets the poll period that is used once StartUpdateLoop runs.
        ServiceViewModel.UpdateIntervalInMs = 1000;

        // Polling starts on a pool thread after a 2-second delay. The explicit IsConnected call then
        // forces the tooltip, balloon and icon to match the initial state, even if the view model
        // raises no change.
        ThreadPool.QueueUserWorkItem(delegate
        {
          Thread.Sleep(2000);

          ServiceViewModel.StartUpdateLoop();
          ServiceViewModelPropertyChanged(this, new PropertyChangedEventArgs("IsConnected"));
        });

        // Subscribed here on the UI thread, while the worker is still in its 2-second wait before it
        // starts polling.
        ServiceViewModel.PropertyChanged += ServiceViewModelPropertyChanged;
      }
      catch (Exception ex)
      {
        var error = string.Format("Failed to create Connection to Robot Manager server on 'http://127.0.0.1:3333/RobotManager/' - {0}", ex.Message);
        NotifyIcon.ShowBalloonTip(1000, "Robot Manager 3", error, ToolTipIcon.Info);
      }
    }

    /// <summary>
    /// Hiding the icon before disposing it removes it from the notification area.
    /// </summary>
    protected override void OnExit(ExitEventArgs e)
    {
      if (NotifyIcon != null)
      {
        NotifyIcon.Visible = false;
        NotifyIcon.Icon = null;
        NotifyIcon.Dispose();
      }

      if (ServiceViewModel != null)
      {
        // Polling is stopped before the service controller is shut down.
        ServiceViewModel.StopUpdateLoop();
        ServiceViewModel.ShutDownServiceController();
      }

      StartServerMenuItem = null;
      StopServerMenuItem = null;
      ShowServerLogMenuItem = null;
      ShowGuiExeMenuItem = null;
      ExitMenuItem = null;

      // A second instance also reaches this point after its early Shutdown. In that case the mutex
      // was still assigned, while NotifyIcon and ServiceViewModel are null and are skipped by the
      // checks above.
      SingleInstanceMutex.Dispose();
      SingleInstanceMutex = null;

      if (ContextMenu != null)
      {
        ContextMenu.Opening -= ContextMenu_Opening;
      }
      ContextMenu = null;

      base.OnExit(e);
    }

  }
}
