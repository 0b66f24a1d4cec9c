/*
 * The server's DICOM receiver on the started server: images sent with storescu on the medium types'
 * ports are stored and dispatched into orders; refused associations (another called AE title among them)
 * and unmapped ports.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Lanbero.RobotManager.Server.Entities;
using Xunit;

namespace Lanbero.RobotManager.Server.Tests
{
    /// <summary>
    /// Runs in the "Server" collection, so the receiver and database are those of the one started
    /// fixture, shared in turn with the other test classes.
    /// </summary>
    [Collection("Server")]
    public class DicomReceivingTests
    {
        private readonly ServerFixture server;

        public DicomReceivingTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void PatientPort_StoresEachImageAndGathersAPatientsImagesInOneOrder()
        {
            // Registers the calling AE title RECV on the server before anything is sent from it.
            ServerFixture.AddAETitle("RECV", 10, false);
            string folder = Path.Combine(server.Images, "recv");
            // Two images of patient R1 in one study and one image of patient R2 go in a single
            // association.
            int stored = Dicom.Send(ServerFixture.PatientPort, "RECV",
                Dicom.Image(folder, "RECV^ANNA", "R1", "1.9.1", "1.9.1.1", "1.9.1.1.1"),
                Dicom.Image(folder, "RECV^ANNA", "R1", "1.9.1", "1.9.1.1", "1.9.1.1.2"),
                Dicom.Image(folder, "RECV^BERT", "R2", "1.9.2", "1.9.2.1", "1.9.2.1.1"));
            // Every store is answered with Success.
            Assert.Equal(3, stored);

            Order anna = ServerFixture.FindOrder(o => o.PatientId == "R1");
            Order bert = ServerFixture.FindOrder(o => o.PatientId == "R2");
            // Although the three images came in one association, each patient gets an order of
            // their own.
            Assert.NotEqual(anna.OrderId, bert.OrderId);
            Assert.True(anna.MediumType.IsPatientMedium);
            Assert.Equal(OrderState.InProgress, anna.State);
            Assert.Equal(Operation.CollectingData, anna.Operation);
            Assert.Equal("RECV", anna.AETile);
            // No client is created for RECV, and the order is assigned to the super client.
            Assert.True(anna.Client.IsSuperClient);
            Assert.Equal(2, anna.TotalSopCount);
            // The UIDs are sorted before comparing, since the order of the SopInstances collection
            // is not fixed.
            Assert.Equal(new[] { "1.9.1.1.1", "1.9.1.1.2" }, anna.SopInstances.Select(s => s.SopInstanceUid).OrderBy(u => u));
            foreach (SopInstance sop in anna.SopInstances)
            {
                // FilePath is relative: the study UID folder, then the SOP UID with .dcm.
                // Backslashes are turned into slashes so the check holds on Windows and elsewhere.
                Assert.Equal(Path.Combine("1.9.1", sop.SopInstanceUid + ".dcm"), sop.FilePath.Replace('\\', '/'));
                Assert.True(File.Exists(sop.GetFullFilepath()), sop.GetFullFilepath());
                // SizeOnDisk records the stored file's length in bytes.
                Assert.Equal(new FileInfo(sop.GetFullFilepath()).Length, sop.SizeOnDisk);
            }
        }

        [Fact]
        public void PatientPort_IdentifiesThePatientByIdWhereTheSettingSaysSo()
        {
            ServerFixture.AddAETitle("IDBY", 10, false);
            // The setting is changed straight in the Values table, and the test then waits, as the
            // comment below says, for the server to read it.
            using (var connection = ServerFixture.OpenDatabase())
                ServerFixture.Execute(connection, "UPDATE `Values` SET `Value` = @by WHERE `Name` = 'IdentifyClientBy'", "@by", "2");
            try
            {
                // The server reads the setting again after 10 s.
                System.Threading.Thread.Sleep(10500);
                string folder = Path.Combine(server.Images, "idby");
                // Both images carry the patient ID I7 but different names and studies.
                Assert.Equal(2, Dicom.Send(ServerFixture.PatientPort, "IDBY",
                    Dicom.Image(folder, "IDBY^ONE", "I7", "1.6.1", "1.6.1.1", "1.6.1.1.1"),
                    Dicom.Image(folder, "IDBY^OTHER", "I7", "1.6.2", "1.6.2.1", "1.6.2.1.1")));
            }
            finally
            {
                // The finally block sets IdentifyClientBy back to "1", so later tests see the
                // setting as before.
                using (var connection = ServerFixture.OpenDatabase())
                    ServerFixture.Execute(connection, "UPDATE `Values` SET `Value` = @by WHERE `Name` = 'IdentifyClientBy'", "@by", "1");
            }

            // With the setting at "2", both images land in the one order found by ID I7, even
            // though the patient names differ.
            Assert.Equal(2, ServerFixture.FindOrder(o => o.PatientId == "I7").SopInstances.Count);
        }

        [Fact]
        public void CollectionPort_GathersTheImagesOfSeveralPatientsInOneOrder()
        {
            ServerFixture.AddAETitle("COLL", 10, false);
            // It sends to the collection port only, so it needs no patient medium label.
            using (var connection = ServerFixture.OpenDatabase())
                ServerFixture.Execute(connection, "UPDATE `AETitles` SET `PatientMediumCoverId` = NULL, `LastModifiedDate` = NOW(6) WHERE `AETitleText` = 'COLL'");
            // Along with clearing the cover, LastModifiedDate is set to NOW(6). The test then
            // waits a little over a second before sending.
            Thread.Sleep(1100);
            string folder = Path.Combine(server.Images, "coll");
            int stored = Dicom.Send(ServerFixture.CollectionPort, "COLL",
                Dicom.Image(folder, "COLL^ANNA", "C1", "1.8.1", "1.8.1.1", "1.8.1.1.1"),
                Dicom.Image(folder, "COLL^BERT", "C2", "1.8.2", "1.8.2.1", "1.8.2.1.1"));
            Assert.Equal(2, stored);

            // The order is looked up by calling AE title, as it holds images of two patients.
            Order order = ServerFixture.FindOrder(o => o.AETile == "COLL");
            Assert.True(order.MediumType.IsCollectionMedium);
            // Both patients' images are in that single collection order.
            Assert.Equal(new[] { "C1", "C2" }, order.SopInstances.Select(s => s.PatientId).OrderBy(p => p));
        }

        [Fact]
        public void PatientPort_RejectsAnAssociationThatCallsAnotherAETitle()
        {
            ServerFixture.AddAETitle("OTHERAE", 10, false);
            // The association names a called AE title other than ServerAE, so no store is answered
            // with Success.
            Assert.Equal(0, Dicom.SendTo("NOTTHESERVER", ServerFixture.PatientPort, "OTHERAE",
                Dicom.Image(Path.Combine(server.Images, "otherae"), "OTHER^AE", "OA1", "1.5.1", "1.5.1.1", "1.5.1.1.1")));
            // No order is created for the patient of the refused image.
            Assert.Null(ServerFixture.FindOrder(o => o.PatientId == "OA1"));
        }

        [Fact]
        public void RefusedWhileTheReceiverRejectsAllData_AndStoreFailsOnAPortMappedToNoMediumType()
        {
            // As the server does when its time-limited licence has expired.
            RobotManagerServer.DicomReceiver.RejectAllIncomingData = true;
            try
            {
                // With RejectAllIncomingData set, even an echo association is refused.
                Assert.False(Dicom.Echo(ServerFixture.PatientPort, "REFUSED"));
            }
            finally
            {
                // Cleared in finally so the other tests are not refused as well.
                RobotManagerServer.DicomReceiver.RejectAllIncomingData = false;
            }
            Assert.True(Dicom.Echo(ServerFixture.PatientPort, "REFUSED"));

            // The receiver goes offline and back online, here with one port more than the mappings name.
            var receiver = RobotManagerServer.DicomReceiver;
            // Stopping closes the ports, so the echo that follows fails.
            receiver.StopListening();
            Assert.False(receiver.IsListening);
            Assert.False(Dicom.Echo(ServerFixture.PatientPort, "REFUSED"));
            // Starts again on the three fixture ports plus 11119, a port that no medium type
            // mapping names.
            receiver.StartListening(Dicom.ServerAE, new[] { ServerFixture.PatientPort, ServerFixture.CollectionPort, ServerFixture.BackupPort, 11119 });
            try
            {
                // The store to the unmapped port is not answered with Success, and no order is
                // created.
                Assert.Equal(0, Dicom.Send(11119, "UNMAPPED", Dicom.Image(Path.Combine(server.Images, "unmapped"), "NONE^NONE", "U1", "1.7.1", "1.7.1.1", "1.7.1.1.1")));
                Assert.Null(ServerFixture.FindOrder(o => o.PatientId == "U1"));
            }
            finally
            {
                receiver.StopListening();
                // Restarts on the original three ports, whatever the assertions above did.
                receiver.StartListening(Dicom.ServerAE, new[] { ServerFixture.PatientPort, ServerFixture.CollectionPort, ServerFixture.BackupPort });
            }
            Assert.True(Dicom.Echo(ServerFixture.PatientPort, "REFUSED"));
        }
    }
}
