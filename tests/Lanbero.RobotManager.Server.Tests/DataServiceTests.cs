/*
 * The data service's operations on the started server, called as methods (under Mono the WCF Data
 * Services host is a stub, so its HTTP side is followed through the code only).
 */
using System;
using System.Collections.Generic;
using System.Data.Services;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Lanbero.RobotDevice;
using Lanbero.RobotManager.Server.DataService;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Manager;
using Xunit;

namespace Lanbero.RobotManager.Server.Tests
{
    /// <summary>
    /// Being in the "Server" collection makes xUnit run these tests one after another against the
    /// one shared ServerFixture, never in parallel with other classes of that collection.
    /// </summary>
    [Collection("Server")]
    public class DataServiceTests
    {
        /// <summary>
        /// Injected by xUnit. Only SendAndWaitUntilMediaBuilt is called on the instance; the other
        /// fixture helpers are static.
        /// </summary>
        private readonly ServerFixture server;

        public DataServiceTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// The service returns its results as XML strings. This encodes the string as UTF-8 and
        /// reads it back with a DataContractSerializer for T, so ReadObject throws if the XML does
        /// not match T's data contract.
        /// </summary>
        private static T Decode<T>(string xml)
        {
            return (T)new DataContractSerializer(typeof(T)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        [Fact]
        public void StatusOperations_TellTheLicenceTheReceiverTheRobotAndTheLog()
        {
            // The service object is created and called directly as plain methods, with no HTTP
            // request in between.
            var service = new RobotManagerDataService();

            ServiceStatusDTO status = Decode<ServiceStatusDTO>(service.GetServiceStatus());
            Assert.True(status.IsDemo);
            Assert.False(status.HasDemoExpired);
            Assert.True(service.IsInDemoMode());
            Assert.True(service.IsRobotManager3Licensed());
            Assert.True(service.IsBackupMediumSupportLicensed());
            Assert.False(service.IsQueryRetrieveModuleLicensed());
            Assert.Equal("XXXXX-XXXXX-XXXXX-XXXXX-XXXXX", service.GetDongleKey());

            DicomReceiverStatusDTO receiver = Decode<DicomReceiverStatusDTO>(service.GetDicomReceiverStatus());
            Assert.True(receiver.IsListening);
            Assert.Equal(Dicom.ServerAE, receiver.LocalAETitle);

            RobotDeviceSystemStatusDTO robot = Decode<RobotDeviceSystemStatusDTO>(service.GetRobotDeviceSystemStatus());
            Assert.Equal("PRIMERA", robot.BrandType);
            Assert.True(robot.NeedsHotfolder);

            // The argument is a DateTime's ToBinary value written as a decimal string.
            // DateTime.MinValue asks for every item logged so far, so the startup message must be
            // among them. A time one hour ahead asks for items after it, so that call must give an
            // empty list.
            List<LogItem> log = Decode<List<LogItem>>(service.GetNewLogItems(DateTime.MinValue.ToBinary().ToString()));
            Assert.Contains(log, i => i.Message == "Application has successfully started up.");
            Assert.Empty(Decode<List<LogItem>>(service.GetNewLogItems(DateTime.Now.AddHours(1).ToBinary().ToString())));
        }

        [Fact]
        public void ValuesChange_TakesTheReceiverOfflineAndBackOnline()
        {
            var service = new RobotManagerDataService();
            // Passing a Values row named DicomReceiver.IsOnline with "0" to the interceptor, as an
            // update of that setting would, stops the receiver. The finally block passes "1", so
            // the later tests in the collection find it listening again.
            service.ValuesChangedInterceptor(new Values { Name = "DicomReceiver.IsOnline", Value = "0" }, UpdateOperations.Change);
            try
            {
                Assert.False(RobotManagerServer.DicomReceiver.IsListening);
                // While offline, no association is accepted, so echoscu exits with an error code.
                Assert.False(Dicom.Echo(ServerFixture.PatientPort, "ONLINE"));
            }
            finally
            {
                service.ValuesChangedInterceptor(new Values { Name = "DicomReceiver.IsOnline", Value = "1" }, UpdateOperations.Change);
            }
            // Back online, the same echo succeeds, which shows that the ports were opened again.
            Assert.True(Dicom.Echo(ServerFixture.PatientPort, "ONLINE"));
        }

        [Fact]
        public void SetMediumsToDone_EndsTheOrderAsBurnt()
        {
            // Returns once the order's media are built; the test relies on there being exactly one
            // medium.
            Order order = server.SendAndWaitUntilMediaBuilt("DONE", "DN1", false, 1);

            // Marks the order's media done directly, without a robot job.
            Assert.True(new RobotManagerDataService().SetMediumsToDone(order.OrderId));

            // The order ends on the server's own thread, so the test polls the stored order until
            // SuccessfullyCompleted, with a limit of 30.
            ServerFixture.WaitUntil(() => ServerFixture.FindOrder(o => o.OrderId == order.OrderId).State == OrderState.SuccessfullyCompleted, 30, "the order to end");
            Medium medium = ServerFixture.FindOrder(o => o.OrderId == order.OrderId).Mediums.Single();
            Assert.Equal(MediumJobStatusCodes.Success, medium.State);
            Assert.Equal(100, medium.Progress);
            // Ending the order removes the data received for it.
            Assert.False(Directory.Exists(order.ReceivedDataDirectory));
        }

        [Fact]
        public void UpdatedCoverFormats_RecordANewLabelFileOfTheTemplateFolder()
        {
            RobotManagerEntities database = RobotManagerServer.Database;
            // The template folder is read from the setting LabelTemplateFolder, with "" as the
            // default passed to GetValue.
            string folder = ServerFixture.Query(db => db.GetValue("LabelTemplateFolder", ""));
            Directory.CreateDirectory(folder);
            // The copy overwrites a file left by an earlier run, so the test can run again in the
            // same folder.
            File.Copy(RobotManagerServer.DefaultDiscLabelPath, Path.Combine(folder, "Added Label.lb4"), true);

            // GetUpdatedCoverFormats works on the server's shared context, so the test holds that
            // context's SyncRoot, as code sharing the context must.
            lock (database.SyncRoot)
                Assert.Contains(database.GetUpdatedCoverFormats().ToList(), c => c.LabelFilePath.EndsWith("Added Label.lb4"));
            // A separate query sees the new cover format, so the scan saved it and did not only
            // return it.
            Assert.True(ServerFixture.Query(db => db.CoverFormats.Any(c => c.LabelFilePath.EndsWith("Added Label.lb4"))));
        }
    }
}
