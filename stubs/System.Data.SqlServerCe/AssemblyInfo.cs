// Stand-in for SQL Server CE 4.0: the server loads the assembly "System.Data.SqlServerCe" by name at start
// (RobotManagerServer.LoadDLLDependencies); its database runs on MariaDB here, so nothing of it is called.
using System.Reflection;

[assembly: AssemblyTitle("System.Data.SqlServerCe")]
[assembly: AssemblyVersion("4.0.0.0")]
