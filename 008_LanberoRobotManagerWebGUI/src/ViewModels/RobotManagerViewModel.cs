/*
 * Root view model that builds every child view model against one service address and exposes them
 * for binding. StartUpdateLoops gives the order list, device status, image receiver and
 * environment view models an immediate Refresh and then starts their update loops.
 * ShutDownUpdateLoops asks the loops to stop and then waits a bounded time on each completion
 * event. It also holds a connection-lost flag and the last connection exception, and notifies
 * bindings only when either one actually changes.
 */
using System;
using System.Windows;
using log4net;
using Lanbero.Library;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class RobotManagerViewModel : ViewModelBase
    {
        #region Instance context

        private static ILog Logger = LogManager.GetLogger(typeof(RobotManagerViewModel));

        /// <summary>
        /// Every child receives the same serviceUri, so all of them query the same service.
        /// </summary>
        public RobotManagerViewModel(Uri serviceUri)
        {
            //dependent viewmodels
            DicomReceiverStatusViewModel = new DicomReceiverStatusViewModel(serviceUri);
            // Unlike its siblings, the environment view model is obtained through GetInstance
            // rather than constructed here.
            EnvironmentViewModel = Lanbero.RobotManager.WebGUI.ViewModels.EnvironmentViewModel.GetInstance(serviceUri);
            RobotDeviceSystemStatusViewModel = new RobotDeviceSystemStatusViewModel(serviceUri);
            // ConfigViewModel is given the device status view model created on the line above, so
            // this line must stay after that one.
            ConfigViewModel = new ConfigViewModel(RobotDeviceSystemStatusViewModel, serviceUri);

            // The password table and log view models get no update loop in StartUpdateLoops; the
            // password table is refreshed from its view whenever visibility changes.
            OrderListViewModel = new OrderListViewModel(serviceUri);
            PasswordTableViewModel = new PasswordTableViewModel(serviceUri);
            LogViewModel = new LogViewModel(serviceUri);
        }

        #endregion
        #region Methods & Events

        public void StartUpdateLoops()
        {
            // Refresh runs first so data shows at once, before the loop's first pass.
            OrderListViewModel.Refresh();
            OrderListViewModel.StartUpdateLoop();
            RobotDeviceSystemStatusViewModel.Refresh();
            RobotDeviceSystemStatusViewModel.StartUpdateLoop();
            DicomReceiverStatusViewModel.Refresh();
            DicomReceiverStatusViewModel.StartUpdateLoop();
            EnvironmentViewModel.Refresh();
            EnvironmentViewModel.StartUpdateLoop();
        }

        public void ShutDownUpdateLoops()
        {
            // Shutdown is requested for the loops first and waited on afterwards, so they wind
            // down in parallel rather than one after another.
            OrderListViewModel.ShutDown();
            RobotDeviceSystemStatusViewModel.ShutDown();
            DicomReceiverStatusViewModel.ShutDown();
            EnvironmentViewModel.ShutDown();

            // Each WaitOne gives up after 2000 ms and its result is ignored, so the method returns
            // within about 8 seconds (4 × 2000 ms) even if a loop never signals.
            OrderListViewModel.ShutdownCompletedEvent.WaitOne(2000);
            RobotDeviceSystemStatusViewModel.ShutdownCompletedEvent.WaitOne(2000);
            DicomReceiverStatusViewModel.ShutdownCompletedEvent.WaitOne(2000);
            EnvironmentViewModel.ShutdownCompletedEvent.WaitOne(2000);
        }

        #endregion
        #region Properties

        private bool _IsConnectionLost;
        public bool IsConnectionLost
        {
            get
            {
                return _IsConnectionLost;
            }
            set
            {
                // Notifying only on a real change stops repeated writes of the same value from
                // making bindings update again.
                if (value != _IsConnectionLost)
                {
                    _IsConnectionLost = value;
                    OnPropertyChanged("IsConnectionLost");
                }
            }
        }

        private Exception _ConnectionStatus;
        public Exception ConnectionStatus
        {
            get
            {
                return _ConnectionStatus;
            }
            set
            {
                // The comparison is reference equality, so a new Exception object with the same
                // message still raises the notification.
                if (value != _ConnectionStatus)
                {
                    _ConnectionStatus = value;
                    OnPropertyChanged("ConnectionStatus");
                }
            }
        }

        /// <summary>
        /// These child view models are assigned once in the constructor, and their private setters
        /// keep views bound to the same instances.
        /// </summary>
        public OrderListViewModel OrderListViewModel { get; private set; }
        public ConfigViewModel ConfigViewModel { get; private set; }
        public PasswordTableViewModel PasswordTableViewModel { get; private set; }
        public DicomReceiverStatusViewModel DicomReceiverStatusViewModel { get; private set; }
        public RobotDeviceSystemStatusViewModel RobotDeviceSystemStatusViewModel { get; private set; }
        public LogViewModel LogViewModel { get; private set; }
        public EnvironmentViewModel EnvironmentViewModel { get; private set; }


        #endregion
    }
}
