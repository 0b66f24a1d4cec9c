/*
 * The tray icon's view model: the states it reads from the server's status answers (as the server
 * writes them) and the not-connected state when nothing answers on the service's port.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Lanbero.RobotManager.TrayIcon.Tests
{
    public class ServiceViewModelTests
    {
        /// <summary>
        /// Both namespaces go on every root element these tests build, as on the server's DTO
        /// answers; the i prefix is what the nil ErrorString further down relies on.
        /// </summary>
        private const string DtoNamespace =
            "xmlns=\"http://schemas.datacontract.org/2004/07/Lanbero.RobotManager.Server.DataService\" " +
            "xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\"";

        /// <summary>
        /// Only the expiry flag and the association count vary; IsDemo and IsDiskSpaceLow stay
        /// fixed, and the bool is written lowercase as XML requires.
        /// </summary>
        private static string ServiceStatus(bool hasDemoExpired, int associations)
        {
            return string.Format(
                "<ServiceStatusDTO {0}><HasDemoExpired>{1}</HasDemoExpired><IsDemo>true</IsDemo>" +
                "<IsDiskSpaceLow>false</IsDiskSpaceLow><NumberOfActiveAssociations>{2}</NumberOfActiveAssociations></ServiceStatusDTO>",
                DtoNamespace, hasDemoExpired ? "true" : "false", associations);
        }

        /// <summary>
        /// Every PropertyChanged name is appended in order so a test can compare the whole
        /// sequence; the lock keeps adds from different threads from interleaving.
        /// </summary>
        private static RobotManagerServiceViewModel ViewModel(int port, List<string> changes)
        {
            var viewModel = new RobotManagerServiceViewModel(new Uri(string.Format("http://127.0.0.1:{0}/RobotManager/", port)));
            viewModel.PropertyChanged += (s, e) => { lock (changes) changes.Add(e.PropertyName); };
            return viewModel;
        }

        [Fact]
        public void StatusAnswers_GiveConnectedDemoExpiredAndTheRobotsErrorCode()
        {
            var changes = new List<string>();
            var viewModel = ViewModel(3333, changes);

            viewModel.ReadServiceStatus(ServiceStatus(false, 2));
            Assert.True(viewModel.IsConnected);
            Assert.False(viewModel.HasDemoExpired);
            Assert.Equal(2, viewModel.ServiceStatus.NumberOfActiveAssociations);

            // The same expired status is read twice: the first read raises ServiceStatus then
            // HasDemoExpired, and the second raises ServiceStatus only, which gives the five names
            // checked below.
            viewModel.ReadServiceStatus(ServiceStatus(true, 0));
            viewModel.ReadServiceStatus(ServiceStatus(true, 0));
            Assert.True(viewModel.HasDemoExpired);
            // Connection and expiry are announced once each (they show balloons); every status redraws the icon.
            Assert.Equal(new[] { "IsConnected", "ServiceStatus", "ServiceStatus", "HasDemoExpired", "ServiceStatus" }, changes);

            // The server writes its strings as UTF-8.
            viewModel.ReadRobotDeviceSystemStatus(string.Format(
                "<RobotDeviceSystemStatusDTO {0}><BrandType>Primera</BrandType><ErrorCode>Klappe offen: Tür schließen</ErrorCode>" +
                "<ErrorString i:nil=\"true\"/><NeedsHost>false</NeedsHost><NeedsHotfolder>true</NeedsHotfolder><Status>Error</Status>" +
                "</RobotDeviceSystemStatusDTO>", DtoNamespace));
            // The umlauts and ß must come back unchanged.
            Assert.Equal("Klappe offen: Tür schließen", viewModel.ErrorCode);
            Assert.Equal("Primera", viewModel.BrandType);

            // Without a robot device the server answers an empty string.
            viewModel.ReadRobotDeviceSystemStatus("");
            // An empty answer leaves BrandType at the Primera from the previous read instead of
            // clearing it.
            Assert.Equal("Primera", viewModel.BrandType);
        }

        [Fact]
        public void Refresh_WithNothingAnsweringOnThePort_ReportsNotConnected()
        {
            // Port 0 lets the system pick a free port; stopping the listener right away leaves
            // nothing listening there, so the refresh's connection attempt is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var changes = new List<string>();
            var viewModel = ViewModel(port, changes);
            var errors = 0;
            // Interlocked because errors may be counted on another thread while the test thread
            // reads the total.
            viewModel.CommunicationError += (s, e) => Interlocked.Increment(ref errors);
            // Starting connected lets the test see the failed refresh switch IsConnected back to
            // false.
            viewModel.ReadServiceStatus(ServiceStatus(false, 0));
            Assert.True(viewModel.IsConnected);

            Assert.True(viewModel.Refresh());
            // Waits for the background update for at most 200 × 50 ms, which is 10 s.
            for (int i = 0; i < 200 && viewModel.IsUpdateInProgress; i++)
            {
                Thread.Sleep(50);
            }

            Assert.False(viewModel.IsUpdateInProgress);
            Assert.False(viewModel.IsConnected);
            Assert.True(errors > 0);
            // A refresh must still be accepted after a failed one.
            Assert.True(viewModel.Refresh());
        }
    }
}
