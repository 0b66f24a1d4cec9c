/*
 * The server's start (RobotManagerServer's static constructor and StartUp, all that runs after the
 * WPF window) against its database on MariaDB.
 */
using System;
using System.IO;
using System.Linq;
using Lanbero.RobotManager.Server.Licensing;
using log4net;
using log4net.Config;
using log4net.Repository;
using Xunit;

namespace Lanbero.RobotManager.Server.Tests
{
    [Collection("Server")]
    public class ServerStartTests
    {
        private readonly ServerFixture server;

        public ServerStartTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void StartUp_BringsEveryModuleUpOnTheDatabase()
        {
            Assert.Equal(ServerState.StartedUp, RobotManagerServer.State);

            // The settings a first start makes, the super client, and the robot's models as devices.
            Assert.Equal("8", ServerFixture.Query(db => db.GetValue("PasswordLetterCount", "")));
            Assert.Equal(server.HotFolder + "/", ServerFixture.Query(db => db.GetValue("HotFolder", "")));
            Assert.Equal(1, ServerFixture.Query(db => db.Clients.Count(c => c.IsSuperClient)));
            Assert.NotEmpty(RobotManagerServer.DeviceManager.Devices);
            Assert.Equal(RobotManagerServer.DeviceManager.CurrentDevice.DeviceId.ToString(), ServerFixture.Query(db => db.GetValue("Device.CurrentDeviceId", "")));

            // The medium types and their ports, and the receiver listening on them.
            Assert.Equal(new[] { 11112, 11113, 11114 }, new[] { RobotManagerServer.ClientManager.PatientMediumPort, RobotManagerServer.ClientManager.CollectionMediumPort, RobotManagerServer.ClientManager.BackupMediumPort });
            Assert.True(RobotManagerServer.DicomReceiver.IsListening);

            // Without a dongle the licence runs in its demo mode.
            bool isDemoMode;
            Assert.True(RobotManagerServer.License.CheckIsApplicationLicensed((int)ApplicationType.RobotManager, out isDemoMode));
            Assert.True(isDemoMode);

            // The default labels ship beside the server.
            Assert.True(File.Exists(RobotManagerServer.DefaultDiscLabelPath), RobotManagerServer.DefaultDiscLabelPath);
            Assert.True(File.Exists(RobotManagerServer.DefaultPasswordPrintoutLabelPath), RobotManagerServer.DefaultPasswordPrintoutLabelPath);
        }

        [Fact]
        public void LogConfiguration_WritesTheLogFileTheTrayIconOpens()
        {
            // The server's App.config (this test assembly's too), read as the server's App reads it,
            // into a repository of its own so that the started server's logging stays as it is.
            ILoggerRepository repository = LogManager.CreateRepository("LogFileTest");
            XmlConfigurator.Configure(repository, new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
            LogManager.GetLogger("LogFileTest", "Test").Info("written to the log file");
            repository.Shutdown();

            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Norretec Robot Manager 3", "Logs", "Lanbero.RobotManager.Server.log");
            Assert.Contains("written to the log file", File.ReadAllText(file));
        }
    }
}
