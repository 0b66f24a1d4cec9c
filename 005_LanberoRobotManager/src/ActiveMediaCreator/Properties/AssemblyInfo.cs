/*
 * Assembly attributes of the ActiveMediaCreator; ThemeInfo lets WPF find Themes/Generic.xaml
 * (the default style of HeaderedContainer) in this assembly.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

[assembly: AssemblyTitle("Lanbero.RobotManager.ActiveMediaCreator")]
[assembly: AssemblyProduct("Lanbero.RobotManager.ActiveMediaCreator")]
[assembly: ComVisible(false)]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
