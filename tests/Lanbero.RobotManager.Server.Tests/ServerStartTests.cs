/*
 * The server's start (RobotManagerServer's static constructor and StartUp, all that runs after the
 * WPF window) against its database on MariaDB.
 */
using System;
using System.Linq;
using Lanbero.RobotManager.Server.Licensing;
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
            Assert.Equal("8", RobotManagerServer.Database.GetValue("PasswordLetterCount", ""));
            Assert.Equal(server.HotFolder + "/", RobotManagerServer.Database.GetValue("HotFolder", ""));
            Assert.Single(RobotManagerServer.Database.Clients.Where(c => c.IsSuperClient));
            Assert.NotEmpty(RobotManagerServer.DeviceManager.Devices);
            Assert.Equal(RobotManagerServer.DeviceManager.CurrentDevice.DeviceId.ToString(), RobotManagerServer.Database.GetValue("Device.CurrentDeviceId", ""));

            // The medium types and their ports, and the receiver listening on them.
            Assert.Equal(new[] { 11112, 11113, 11114 }, new[] { RobotManagerServer.ClientManager.PatientMediumPort, RobotManagerServer.ClientManager.CollectionMediumPort, RobotManagerServer.ClientManager.BackupMediumPort });
            Assert.True(RobotManagerServer.DicomReceiver.IsListening);

            // Without a dongle the licence runs in its demo mode.
            bool isDemoMode;
            Assert.True(RobotManagerServer.License.CheckIsApplicationLicensed((int)ApplicationType.RobotManager, out isDemoMode));
            Assert.True(isDemoMode);
        }
    }
}
