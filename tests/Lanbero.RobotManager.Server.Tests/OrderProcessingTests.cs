/*
 * Orders on the started server: closing after the timeout and building the media, the burn on the
 * Primera stand-in, the operator's actions (replay, retry also after a restart, pause and resume, abort also of
 * a failed order), a failing burn job, the
 * backup medium, and the recovery of interrupted orders at a start.
 */
using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Lanbero.RobotDevice;
using Lanbero.RobotManager.Server.Entities;
using Xunit;

namespace Lanbero.RobotManager.Server.Tests
{
    /// <summary>
    /// In the "Server" collection, so every test here uses the started fixture in turn with the
    /// other classes.
    /// </summary>
    [Collection("Server")]
    public class OrderProcessingTests
    {
        private readonly ServerFixture server;

        public OrderProcessingTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Extracts one entry with the password and decodes its bytes as ASCII. A wrong password
        /// makes ExtractWithPassword throw BadPasswordException.
        /// </summary>
        private static string Extract(ZipFile zip, string entry, string password)
        {
            var content = new MemoryStream();
            zip[entry].ExtractWithPassword(content, password);
            return System.Text.Encoding.ASCII.GetString(content.ToArray());
        }

        [Fact]
        public void Closing_BuildsEncryptedMediaWithDicomdirContentAndDemoNotice_ThenTheLabelStepFailsWithoutWpf()
        {
            // Returns once the media are built. The assertions below expect one encrypted medium
            // holding three images.
            Order order = server.SendAndWaitUntilMediaBuilt("CLOSE", "CL1", true, 3);

            // The order's generated password is eight characters long.
            Assert.Equal(8, order.Password.Length);
            Medium medium = order.Mediums.Single();
            // The volume ID is the order's identifier, then "X" and the medium's number, so the
            // first medium is "X1".
            Assert.Equal(order.Identifier + "X1", medium.VolumeId);
            // Only Data.zip and HowToOpen.txt are left at the top of the medium image.
            Assert.Equal(new[] { "Data.zip", "HowToOpen.txt" }, Directory.GetFileSystemEntries(medium.MediumImagePath).Select(Path.GetFileName).OrderBy(n => n));
            using (ZipFile zip = ZipFile.Read(Path.Combine(medium.MediumImagePath, "Data.zip")))
            {
                var names = zip.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).ToList();
                // Besides the images, the zip holds the DICOMDIR, the content listings and the two
                // notice files.
                foreach (string name in new[] { "DICOMDIR", "content/Content.txt", "content/Content.html", "UnlicensedVersion.txt", "Viewer.txt" })
                    Assert.Contains(name, names);
                // The three received images are stored as Study000/I0000000 to I0000002.
                Assert.Equal(new[] { "Study000/I0000000", "Study000/I0000001", "Study000/I0000002" }, names.Where(n => n.StartsWith("Study")).OrderBy(n => n));
                Assert.Throws<BadPasswordException>(() => Extract(zip, "DICOMDIR", "wrong"));
                // A DICOM file begins with a 128-byte preamble followed by "DICM", so these four
                // bytes show that the DICOMDIR decrypts into a real DICOM file.
                Assert.Equal("DICM", Extract(zip, "DICOMDIR", order.Password).Substring(128, 4));
                // Content.pdf is in the zip as well, and decrypts to data that begins with a PDF
                // header.
                Assert.StartsWith("%PDF", Extract(zip, "content/Content.pdf", order.Password));
            }
        }

        [Fact]
        public void Burn_FromTheLabelCreatedStep_TheRobotBurnsTheMediaAndTheOrderEndsWithItsPasswordSaved()
        {
            Order order = server.SendAndWaitUntilMediaBuilt("BURN", "BU1", true, 2);
            // Replays the order from the LabelCreated step, after which the robot burns its
            // medium.
            ServerFixture.ReplayFromLabelCreated(order);

            // The burn runs on the robot's side, so the test waits up to 120 for the stored order
            // to complete.
            ServerFixture.WaitUntil(() => ServerFixture.FindOrder(o => o.OrderId == order.OrderId).State == OrderState.SuccessfullyCompleted, 120, "the burn");
            Order done = ServerFixture.FindOrder(o => o.OrderId == order.OrderId);
            Assert.Equal(Operation.SuccessfullyCompleted, done.Operation);
            Medium medium = done.Mediums.Single();
            Assert.Equal(MediumJobStatusCodes.Success, medium.State);
            Assert.Equal(100, medium.Progress);
            // The order's password is kept in the Password table together with the order's
            // identifier.
            Password password = ServerFixture.Query(db => db.Password.Single(p => p.OrderID == order.OrderId));
            Assert.Equal(order.Password, password.ThePassword);
            Assert.Equal(order.Identifier, password.OrderIdentifier);
            // The received data, the media and the SOP rows are gone.
            Assert.Empty(done.SopInstances);
            Assert.False(Directory.Exists(order.ReceivedDataDirectory));
            Assert.False(Directory.Exists(order.MediaImageDirectory));
        }

        [Fact]
        public void Burn_AJobTheRobotCannotDoFailsTheOrder()
        {
            Order order = server.SendAndWaitUntilMediaBuilt("FAILJOB", "FJ1", false, 1);
            // The robot finds no data for the medium.
            Directory.Delete(order.Mediums.Single().MediumImagePath, true);
            // The medium's image folder was deleted just above, so the robot's job has no data to
            // burn.
            ServerFixture.ReplayFromLabelCreated(order);

            Medium medium = null;
            // The medium is caught inside the lambda so that its ErrorString can be checked once
            // the polling ends.
            ServerFixture.WaitUntil(() => (medium = ServerFixture.FindOrder(o => o.OrderId == order.OrderId).Mediums.Single()).State == MediumJobStatusCodes.BurnJobFailed, 120, "the failed job");
            Assert.False(string.IsNullOrEmpty(medium.ErrorString));
            // The order fails after the medium does, and its Operation still shows the burn step.
            ServerFixture.WaitUntil(() => ServerFixture.FindOrder(o => o.OrderId == order.OrderId).State == OrderState.Failed, 30, "the failed order");
            Assert.Equal(Operation.ProcessingByBurnDevice, ServerFixture.FindOrder(o => o.OrderId == order.OrderId).Operation);
        }

        [Fact]
        public void Abort_DuringTheBurn_AbortsTheRobotsJobAndDeletesTheOrdersData()
        {
            Order order = server.SendAndWaitUntilMediaBuilt("ABORT", "AB1", false, 1);
            ServerFixture.ReplayFromLabelCreated(order);
            // Relies on the order of the MediumJobStatusCodes values: at Was_Read or later, the
            // robot has taken the job, so the abort comes during the burn.
            ServerFixture.WaitUntil(() => ServerFixture.FindOrder(o => o.OrderId == order.OrderId).Mediums.Single().State >= MediumJobStatusCodes.Was_Read, 120, "the burn to start");

            // Setting the state to Aborting asks the running server to abort the order.
            ServerFixture.ChangeOrder(order.OrderId, o => o.State = OrderState.Aborting);

            ServerFixture.WaitUntil(() => ServerFixture.FindOrder(o => o.OrderId == order.OrderId).State == OrderState.Aborted, 60, "the abort");
            // The robot's answer is a file in the hot folder named after the medium's volume ID
            // with the extension .ERR, which the test waits on until it says "aborted".
            string job = Path.Combine(server.HotFolder, order.Mediums.Single().VolumeId + ".ERR");
            ServerFixture.WaitUntil(() => File.Exists(job) && File.ReadAllText(job).Contains("aborted"), 30, "the robot to abort the job");
            Assert.False(Directory.Exists(order.ReceivedDataDirectory));
            Assert.Empty(ServerFixture.FindOrder(o => o.OrderId == order.OrderId).SopInstances);
        }

        [Fact]
        public void Retry_OfAnOrderThatFailedWhilePreparingMedia_BuildsItsMediaAgain()
        {
            Order order = server.SendAndWaitUntilMediaBuilt("RETRY", "RE1", false, 1);
            // The first medium's ID is kept so that a rebuilt medium can be told apart from the
            // old one.
            int firstMedium = order.Mediums.Single().MediumId;

            ServerFixture.ChangeOrder(order.OrderId, o => o.State = OrderState.Retry);

            ServerFixture.WaitUntil(() =>
            {
                Order retried = ServerFixture.FindOrder(o => o.OrderId == order.OrderId);
                // The retried order fails again at a later step. A single medium with a new
                // MediumId shows that the media were built again.
                return retried.State == OrderState.Failed && retried.Mediums.Count == 1 && retried.Mediums.Single().MediumId != firstMedium;
            }, 90, "the retried media");
            Assert.True(Directory.Exists(ServerFixture.FindOrder(o => o.OrderId == order.OrderId).Mediums.Single().MediumImagePath));

            // After a restart: the server's start deletes the media of the failed order, and its retry builds them again.
            var orderManager = new OrderManager(new RobotManagerEntities(RobotManagerServer.EntityConnectionString), RobotManagerServer.ClientManager);
            // A second OrderManager on a context of its own does what a server start does: it
            // loads the order list, then recovers orders. The list must be loaded before
            // RecoverOrders.
            orderManager.InitializeOrderList();
            orderManager.RecoverOrders();
            Order recovered = ServerFixture.FindOrder(o => o.OrderId == order.OrderId);
            // Recovery keeps the order failed, moves it back to DataCollected and removes its
            // media.
            Assert.Equal(OrderState.Failed, recovered.State);
            Assert.Equal(Operation.DataCollected, recovered.Operation);
            Assert.Empty(recovered.Mediums);

            ServerFixture.ChangeOrder(order.OrderId, o => o.State = OrderState.Retry);

            ServerFixture.WaitUntil(() =>
            {
                Order retried = ServerFixture.FindOrder(o => o.OrderId == order.OrderId);
                // After the restart, the retry builds one medium again and fails at CreatingLabel.
                return retried.State == OrderState.Failed && retried.Operation == Operation.CreatingLabel && retried.Mediums.Count == 1;
            }, 90, "the media retried after a restart");
        }

        [Fact]
        public void Abort_OfAFailedOrder_DeletesItsDataAndMedia()
        {
            Order order = server.SendAndWaitUntilMediaBuilt("ABORTFAIL", "AF1", false, 1);

            // An order that failed after its media were built can be aborted too.
            ServerFixture.ChangeOrder(order.OrderId, o => o.State = OrderState.Aborting);

            ServerFixture.WaitUntil(() => ServerFixture.FindOrder(o => o.OrderId == order.OrderId).State == OrderState.Aborted, 60, "the abort");
            Assert.False(Directory.Exists(order.ReceivedDataDirectory));
            Assert.False(Directory.Exists(order.MediaImageDirectory));
            Assert.Empty(ServerFixture.FindOrder(o => o.OrderId == order.OrderId).SopInstances);
        }

        [Fact]
        public void PauseAndResume_OfACollectingOrder_ItsTimeoutThenClosesIt()
        {
            ServerFixture.AddAETitle("PAUSE", 10, false);
            Assert.Equal(1, Dicom.Send(ServerFixture.PatientPort, "PAUSE", Dicom.Image(Path.Combine(server.Images, "pause"), "PAUSE^ME", "PA1", "3.1", "3.1.1", "3.1.1.1")));
            Order order = ServerFixture.FindOrder(o => o.PatientId == "PA1");

            // Pausing is a request: the server moves the order to Paused, which the test waits
            // for.
            ServerFixture.ChangeOrder(order.OrderId, o => o.State = OrderState.Pausing);

            ServerFixture.WaitUntil(() => ServerFixture.FindOrder(o => o.OrderId == order.OrderId).State == OrderState.Paused, 30, "the pause");

            // Replay resumes the paused order. Its timeout then closes it, the media are built,
            // and it fails at CreatingLabel.
            ServerFixture.ChangeOrder(order.OrderId, o => o.State = OrderState.Replay);

            ServerFixture.WaitUntil(() =>
            {
                Order resumed = ServerFixture.FindOrder(o => o.OrderId == order.OrderId);
                return resumed.State == OrderState.Failed && resumed.Operation == Operation.CreatingLabel;
            }, 90, "the resumed order to be closed");
        }

        [Fact]
        public void Backup_SeriesGatherOnTheClientsBackupOrderWhichClosesAtItsFillLevel()
        {
            // 1 % of a CD is about 7 MB: the series of four 2 MB images fills it.
            using (var connection = ServerFixture.OpenDatabase())
                ServerFixture.Execute(connection, "UPDATE `Clients` SET `BackupMinFillLevel` = @level, `LastModifiedDate` = NOW(6) WHERE `IsSuperClient` = 1", "@level", 1);
            // Registers the calling AE title BACKUP before the send.
            ServerFixture.AddAETitle("BACKUP", 2, false);
            string folder = Path.Combine(server.Images, "backup");
            // Four images of 2 MB each, all in series 4.1.1 of study 4.1, for one patient.
            string[] series = Enumerable.Range(1, 4).Select(i => Dicom.Image(folder, "BACK^UP", "BK1", "4.1", "4.1.1", "4.1.1." + i, 2 * 1024 * 1024)).ToArray();

            // Sent to the backup port, so they go to the client's backup order and not to a
            // patient order.
            Assert.Equal(4, Dicom.Send(ServerFixture.BackupPort, "BACKUP", series));

            // Received: kept as archive data until the series times out.
            var sops = ServerFixture.Query(db => db.SopInstances.Include("Order").Where(s => s.PatientId == "BK1").ToList());
            Assert.Equal(4, sops.Count);
            Assert.All(sops, s => Assert.True(s.IsArchiveData));
            Order backup = null;
            // Relies on the order of the Operation values: DataCollected or any later step counts
            // as closed.
            ServerFixture.WaitUntil(() =>
            {
                backup = ServerFixture.FindOrder(o => o.SopInstances.Any(s => s.PatientId == "BK1"));
                return backup != null && backup.Operation >= Operation.DataCollected;
            }, 120, "the backup order to close");
            Assert.True(backup.MediumType.IsBackupMedium);
            Assert.Equal(4, backup.SopInstances.Count);
            // Every backup SOP is assigned to a medium once the order is closed.
            Assert.Equal(4, ServerFixture.Query(db => db.SopInstances.Count(s => s.PatientId == "BK1" && s.Medium != null)));
            // The client gets a new backup order for what comes next.
            Assert.NotNull(ServerFixture.FindOrder(o => o.MediumType.IsBackupMedium && o.OrderId > backup.OrderId && o.Operation == Operation.CollectingData));
        }

        [Fact]
        public void Recovery_AtAStart_AbortsOrdersThatWereCollectingAndPreparesInterruptedMediaAgain()
        {
            int collecting, labelled;
            // A media folder under the server root that recovery is expected to delete.
            string mediaFolder = Path.Combine(server.Root, "Media", "interrupted");
            Directory.CreateDirectory(mediaFolder);
            using (var db = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                // Include loads the client's cover, password label and size type, so the new
                // orders can point at them.
                Client client = db.Clients.Include("MediumCover").Include("MediumPasswordPrintoutLabel").Include("MediumSizeType").First(c => c.IsSuperClient);
                MediumType patient = db.MediumTypes.First(t => t.Name.Contains("Patient"));
                Func<Operation, Order> interrupted = operation => new Order
                {
                    Client = client, MediumType = patient, CoverFormat = client.MediumCover, PasswordPrintoutLabel = client.MediumPasswordPrintoutLabel,
                    MediaSizeType = client.MediumSizeType, Operation = operation, State = OrderState.InProgress, MediaImageDirectory = mediaFolder,
                };
                Order collectingOrder = interrupted(Operation.CollectingData);
                // The last data came an hour ago, so the order was cut off while collecting.
                collectingOrder.LastDataReceivedAt = DateTime.Now.AddHours(-1);
                Order labelledOrder = interrupted(Operation.LabelCreated);
                // The labelled order has a medium whose image path lies inside mediaFolder.
                labelledOrder.Mediums.Add(new Medium { MediumImagePath = Path.Combine(mediaFolder, "X1"), LabelFilePath = "", VolumeId = "X1", MediaSizeType = client.MediumSizeType });
                db.AddToOrders(collectingOrder);
                db.AddToOrders(labelledOrder);
                // SaveChanges assigns the OrderIds that are read just after.
                db.SaveChanges();
                collecting = collectingOrder.OrderId;
                labelled = labelledOrder.OrderId;
            }

            // What the server's start does with the orders it finds.
            var orderManager = new OrderManager(new RobotManagerEntities(RobotManagerServer.EntityConnectionString), RobotManagerServer.ClientManager);
            // InitializeOrderList must run before RecoverOrders, as at a server start.
            orderManager.InitializeOrderList();
            orderManager.RecoverOrders();

            // Recovery marks the order that was collecting as Aborting; the running server
            // finishes the abort later.
            Assert.Equal(OrderState.Aborting, ServerFixture.FindOrder(o => o.OrderId == collecting).State);
            Order prepared = ServerFixture.FindOrder(o => o.OrderId == labelled);
            // The interrupted labelled order goes back to DataCollected with no media, and its
            // media folder is deleted.
            Assert.Equal(Operation.DataCollected, prepared.Operation);
            Assert.Empty(prepared.Mediums);
            Assert.False(Directory.Exists(mediaFolder));
            // The running server then ends the order that was collecting.
            ServerFixture.WaitUntil(() => ServerFixture.FindOrder(o => o.OrderId == collecting).State == OrderState.Aborted, 60, "the abort of the interrupted order");
        }
    }
}
