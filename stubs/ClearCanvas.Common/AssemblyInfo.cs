// Stand-in for the ClearCanvas common library: the server loads the assembly "ClearCanvas.Common" by name at
// start (RobotManagerServer.LoadDLLDependencies) and the ActiveMediaCreator resolves it beside ClearCanvas.Dicom.
// No member of it is called, so it holds nothing but its name and version.
using System.Reflection;

[assembly: AssemblyTitle("ClearCanvas.Common")]
[assembly: AssemblyVersion("1.0.0.0")]
