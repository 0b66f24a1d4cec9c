/*
 * One started server for the tests that need it (the server is static: one start per process). Its
 * database is made anew from the server's script, and its robot is the Primera device on a hot folder
 * of the test's own.
 */
using System;
using System.Configuration;
using System.IO;
using MySql.Data.MySqlClient;
using Xunit;

namespace Lanbero.RobotManager.Server.Tests
{
    public class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "robotmanager-tests");
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
            HotFolder = Path.Combine(Root, "HotFolder");
            Directory.CreateDirectory(HotFolder);

            // The storage locations on this machine. The test host has no entry assembly, so Mono's
            // settings provider reads no configuration file for the server's settings: they are set here.
            SetSetting("DataRoot", Root);
            SetSetting("IncomingDataStorageLocation", Path.Combine(Root, "Data"));
            SetSetting("TempMediaStorageLocation", Path.Combine(Root, "Data"));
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

            RobotManagerServer.StartUp();
        }

        public string Root { get; private set; }

        public string HotFolder { get; private set; }

        private static void SetSetting(string name, string value)
        {
            Type settings = typeof(RobotManagerServer).Assembly.GetType("Lanbero.RobotManager.Server.Properties.Settings");
            var instance = (System.Configuration.SettingsBase)settings.GetProperty("Default").GetValue(null);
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

        public void Dispose()
        {
            if (RobotManagerServer.State == ServerState.StartedUp)
                RobotManagerServer.Shutdown();
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
