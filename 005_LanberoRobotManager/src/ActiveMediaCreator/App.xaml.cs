/*
 * Starts the WPF application. The static constructor names the UI thread, attaches an
 * AssemblyResolve handler that serves four dependent assemblies from byte arrays stored in the
 * project resources, and then obtains the log4net logger. OnStartup installs a dispatcher-wide
 * exception handler and checks the installed .NET Framework version in the registry. It then warms
 * the DICOM tag dictionary on a pool thread, creates the main view model and loads its
 * configuration, and shows a maximized NavigationWindow bound to it. The view model is kept in the
 * application resource dictionary under the key "MainViewModel", so the MainViewModel property and
 * XAML resource lookups share one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Lanbero.RobotManager.ActiveMediaCreator.ViewModels;
using ClearCanvas.Dicom;
using System.Windows.Navigation;
using System.Threading;
using System.Reflection;
using Lanbero.RobotManager.ActiveMediaCreator.Properties;
using Microsoft.Win32;
using System.Globalization;
using log4net;
using log4net.Appender;
using log4net.Layout;

namespace Lanbero.RobotManager.ActiveMediaCreator
{
    /// <summary>
    /// Interaktionslogik für App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// True when the application runs hosted in a browser (XBAP) rather than as a standalone
        /// window.
        /// </summary>
        public static bool IsXBAP
        {
            get
            {
                return System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted;
            }
        }

        /// <summary>
        /// Assigned at the end of the static constructor; HandleUnhandledException writes to it.
        /// </summary>
        private static ILog Logger;

        static App()
        {
            try
            {

                Thread.CurrentThread.Name = "UI-Thread";

                AppDomain currentDomain = AppDomain.CurrentDomain;

                // Raised only when normal loading fails; the requested full name is cut at the
                // first comma, so "log4net, Version=..., Culture=neutral" becomes "log4net" before
                // the switch.
                currentDomain.AssemblyResolve +=
                    (sender, e) =>
                    {
                        string assemblyName = e.Name.Split(',').First();

                        switch (assemblyName)
                        {
                            case "ClearCanvas.Dicom":
                                return Assembly.Load(Lanbero.RobotManager.ActiveMediaCreator.Properties.Resources.ClearCanvas_Dicom);

                            case "ClearCanvas.Common":
                                return Assembly.Load(Lanbero.RobotManager.ActiveMediaCreator.Properties.Resources.ClearCanvas_Common);

                            case "log4net":
                                return Assembly.Load(Lanbero.RobotManager.ActiveMediaCreator.Properties.Resources.log4net);

                            case "MVVMFramework":
                                return Assembly.Load(Lanbero.RobotManager.ActiveMediaCreator.Properties.Resources.MVVMFramework);
                        }

                        // Any other name returns null, so this handler supplies nothing for it.
                        return null;
                    };
            }
            catch (Exception ex)
            {
                // An error while installing the resolver is shown but not rethrown, and the logger
                // is still obtained below.
                MessageBox.Show(ex.ToString(), "Failed to start application", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Obtained only after the resolver has been attached.
            Logger = LogManager.GetLogger(typeof(App));
        }

        private void HandleUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(
                "Sorry, an unexpected error has occurred. See log files for details.", 
                "Sorry...", 
                MessageBoxButton.OK, 
                MessageBoxImage.Warning, 
                MessageBoxResult.OK);
            
            Logger.Error("Enexpected error has occurred.", e.Exception);
            
            // Marking the exception handled keeps the application running after the message
            // instead of letting WPF terminate it.
            e.Handled = true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Attached before the rest of startup, so later exceptions on the dispatcher are shown
            // and logged; exceptions thrown directly inside this method fall to the outer catch.
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.HandleUnhandledException);
            try
            {
                base.OnStartup(e);

                try
                {
                    double frameworkVersion;
                    int servicePack;
                    // The last subkey name under NDP is taken as the installed version: its first
                    // character is dropped and the rest is parsed with invariant culture, so "v4"
                    // yields 4.0 and "v3.5" yields 3.5. Any failure here, including a missing key,
                    // is swallowed by the empty catch and startup continues.
                    using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP"))
                    {
                        string[] versionNames = ndpKey.GetSubKeyNames();
                        frameworkVersion = Convert.ToDouble(versionNames[versionNames.Length - 1].Remove(0, 1), CultureInfo.InvariantCulture);
                        using (RegistryKey spKey = ndpKey.OpenSubKey(versionNames[versionNames.Length - 1]))
                        {
                            // GetValue returns the given default 0 when no SP value exists.
                            servicePack = Convert.ToInt32(spKey.GetValue("SP", 0));
                        }
                    }

                    if (frameworkVersion < 4d)
                    {
                        MessageBox.Show(
                            "Dieses Programm benötigt .NET Framewok 4.0 zur Ausführung. Das Framework wurde nicht gefunden. Das Programm wird nun beendet.",
                            ".NET Framework 4.0 wurde nicht gefunden",
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        // Requests shutdown after the message when the parsed version is below 4.
                        this.Shutdown();
                    }
                }
                catch (Exception)
                {
                }

                // Calls a static DicomTagDictionary method on a pool thread so the type's static
                // initialization runs off the UI thread; the lookup result is discarded.
                ThreadPool.QueueUserWorkItem(state => DicomTagDictionary.GetDicomTag("dummy"));

                this.MainViewModel = new MainViewModel();

                try
                {
                    // A failed load is reported but is not fatal; the window is still created with
                    // the view model in whatever state Load left it.
                    this.MainViewModel.Configuration.Load();
                }
                catch(Exception)
                {
                    MessageBox.Show("Failed to load Configuration Settings.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                NavigationWindow rootWindow = new NavigationWindow();
                rootWindow.WindowStyle = WindowStyle.SingleBorderWindow;
                rootWindow.WindowState = WindowState.Maximized;
                // Binds to the same instance that the MainViewModel property stored under the
                // "MainViewModel" resource key.
                rootWindow.DataContext = this.MainViewModel;
                rootWindow.Navigate(new Uri("NavigationPage.xaml", UriKind.RelativeOrAbsolute));
                rootWindow.Show();
            }
            catch (Exception ex)
            {
                // Any exception while building the window is shown in full, and the application is
                // not shut down here.
                MessageBox.Show(ex.ToString(), "Failed to start application", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public MainViewModel MainViewModel
        {
            get
            {
                // Backed by the application resource dictionary; the as-cast yields null if the
                // key is missing or holds another type.
                return Resources["MainViewModel"] as MainViewModel;
            }
            set
            {
                Resources["MainViewModel"] = value;
            }
        }

    }
}
