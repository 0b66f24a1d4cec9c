/*
 * One started server for the tests that need it (the server is static: one start per process). Its
 * database is made anew from the server's script, its storage lies in a folder of the tests' own, and
 * its robot is the Primera device on a hot folder served by the PrimeraBurnHost stand-in.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Lanbero.RobotManager.Server.Entities;
using MySql.Data.MySqlClient;
using Xunit;

namespace Lanbero.RobotManager.Server.Tests
{
    public class ServerFixture : IDisposable
    {
        public const int PatientPort = 11112, CollectionPort = 11113, BackupPort = 11114;

        private readonly Process burnHost;

        public ServerFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "robotmanager-tests");
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
            HotFolder = Path.Combine(Root, "HotFolder");
            Directory.CreateDirectory(Path.Combine(HotFolder, "Status"));
            Images = Path.Combine(Root, "Images");
            // What every medium carries beside the data, and what an encrypted one carries beside its zip.
            Directory.CreateDirectory(Path.Combine(Root, "ContentDefault"));
            File.WriteAllText(Path.Combine(Root, "ContentDefault", "Viewer.txt"), "viewer");
            Directory.CreateDirectory(Path.Combine(Root, "ContentEncryption"));
            File.WriteAllText(Path.Combine(Root, "ContentEncryption", "HowToOpen.txt"), "open Data.zip with the password");

            // The storage locations on this machine. The test host has no entry assembly, so Mono's
            // settings provider reads no configuration file for the server's settings: they are set here.
            SetSetting("DataRoot", Root);
            SetSetting("IncomingDataStorageLocation", Path.Combine(Root, "Data"));
            SetSetting("TempMediaStorageLocation", Path.Combine(Root, "Media"));
            SetSetting("MediumDefaultContentLocation", Path.Combine(Root, "ContentDefault"));
            SetSetting("MediumEncryptionContentLocation", Path.Combine(Root, "ContentEncryption"));

            using (MySqlConnection connection = OpenDatabase())
            {
                Execute(connection, "SET FOREIGN_KEY_CHECKS = 0");
                foreach (string table in new[] { "AETitles", "Clients", "CoverFormats", "DatabaseVersion", "DeviceBins", "Devices", "MediaSizeTypes", "MediumTypes", "Mediums", "Orders", "Password", "PasswordPrinter", "PasswordPrintoutLabels", "PortMappings", "SopInstance", "Values" })
                    Execute(connection, "DROP TABLE IF EXISTS `" + table + "`");
                Execute(connection, "SET FOREIGN_KEY_CHECKS = 1");
                new MySqlScript(connection, File.ReadAllText("RobotManager.sql")).Execute();
                Execute(connection, "INSERT INTO `Values` (`Name`, `Value`, `CreatedDate`, `LastModifiedDate`) VALUES ('HotFolder', @folder, NOW(6), NOW(6))", "@folder", HotFolder + "/");
            }

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrimeraBurnHost.exe");
            string arguments = "\"" + HotFolder + "\" --step-delay 1500";
            bool mono = Type.GetType("Mono.Runtime") != null;
            burnHost = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments) { UseShellExecute = false });

            RobotManagerServer.StartUp();
        }

        public string Root { get; private set; }

        public string HotFolder { get; private set; }

        public string Images { get; private set; }

        private static void SetSetting(string name, string value)
        {
            Type settings = typeof(RobotManagerServer).Assembly.GetType("Lanbero.RobotManager.Server.Properties.Settings");
            var instance = (SettingsBase)settings.GetProperty("Default").GetValue(null);
            instance[name] = value;
        }

        public static MySqlConnection OpenDatabase()
        {
            var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Lanbero.RobotManager.Server.Properties.Settings.ConnectionString"].ConnectionString);
            connection.Open();
            return connection;
        }

        public static object Execute(MySqlConnection connection, string sql, params object[] nameValuePairs)
        {
            using (var command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < nameValuePairs.Length; i += 2)
                    command.Parameters.AddWithValue((string)nameValuePairs[i], nameValuePairs[i + 1]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>Reads the database through the server's model, in a context of its own.</summary>
        public static T Query<T>(Func<RobotManagerEntities, T> query)
        {
            using (var db = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                return query(db);
            }
        }

        /// <summary>The patient's or client's order of the medium type, with its media and SOP instances.</summary>
        public static Order FindOrder(Func<Order, bool> match)
        {
            return Query(db => db.Orders.Include("Mediums").Include("SopInstances").Include("MediumType").Include("Client").AsEnumerable().FirstOrDefault(match));
        }

        /// <summary>Changes an order as the data service does for the operator: in a context of its own, saved.</summary>
        public static void ChangeOrder(int orderId, Action<Order> change)
        {
            using (var db = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                change(db.Orders.Include("Mediums").First(o => o.OrderId == orderId));
                db.SaveChanges();
            }
        }

        /// <summary>An AE title of the super client, as the admin GUI makes one, with the timeout for its orders.</summary>
        public static void AddAETitle(string aeTitle, int timeoutSecs, bool encrypted)
        {
            using (var db = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                Client client = db.Clients.Include("MediumCover").Include("MediumPasswordPrintoutLabel").Include("MediumSizeType").First(c => c.IsSuperClient);
                db.AddToAETitles(new AETitle
                {
                    AETitleText = aeTitle,
                    Description = "test",
                    Client = client,
                    PatientMediumTimeoutSecs = timeoutSecs,
                    CollectionMediumTimeoutSecs = timeoutSecs,
                    BackupMediumSeriesTimeoutSecs = timeoutSecs,
                    PatientMediumCover = client.MediumCover,
                    CollectionMediumCover = client.MediumCover,
                    PatientMediumPasswordPrintoutLabel = client.MediumPasswordPrintoutLabel,
                    CollectionMediumPasswordPrintoutLabel = client.MediumPasswordPrintoutLabel,
                    PatientMediumSizeType = client.MediumSizeType,
                    CollectionMediumSizeType = client.MediumSizeType,
                    IsPatientMediumEncrypted = encrypted,
                    IsCollectionMediumEncrypted = encrypted,
                    PatientMediumPriority = 2,
                    CollectionMediumPriority = 2,
                });
                db.SaveChanges();
            }
            // The server looks for new AE titles at most once a second.
            Thread.Sleep(1100);
        }

        /// <summary>
        /// Sends a patient's images from an AE title with a 2 s timeout and waits until the order is closed
        /// and its media are built: the label step after that needs WPF, so under Mono the order fails there.
        /// </summary>
        public Order SendAndWaitUntilMediaBuilt(string aeTitle, string patientId, bool encrypted, int images)
        {
            AddAETitle(aeTitle, 2, encrypted);
            string folder = Path.Combine(Images, patientId);
            string uid = "2." + string.Join(".", patientId.Select(c => (int)c));
            string[] files = Enumerable.Range(1, images).Select(i => Dicom.Image(folder, patientId + "^TEST", patientId, uid, uid + ".1", uid + ".1." + i)).ToArray();
            Assert.Equal(images, Dicom.Send(PatientPort, aeTitle, files));
            Order order = null;
            WaitUntil(() => (order = FindOrder(o => o.PatientId == patientId)).State == OrderState.Failed, 90, "the media of " + patientId);
            Assert.Equal(Operation.CreatingLabel, order.Operation);
            return order;
        }

        /// <summary>
        /// The label step as it ends where WPF runs: each medium's label image written and the step
        /// recorded; then the operator's replay resumes the order from there.
        /// </summary>
        public static void ReplayFromLabelCreated(Order order)
        {
            foreach (Medium medium in order.Mediums)
            {
                if (Directory.Exists(medium.MediumImagePath))
                    File.WriteAllBytes(medium.LabelFilePath, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            }
            ChangeOrder(order.OrderId, o => { o.Operation = Operation.LabelCreated; o.State = OrderState.Replay; });
        }

        public static void WaitUntil(Func<bool> condition, int seconds, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(500);
            }
        }

        public void Dispose()
        {
            if (RobotManagerServer.State == ServerState.StartedUp)
                RobotManagerServer.Shutdown();
            if (!burnHost.HasExited)
            {
                burnHost.Kill();
                burnHost.WaitForExit();
            }
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
