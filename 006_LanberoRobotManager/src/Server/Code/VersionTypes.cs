/*
 * Names two version kinds with the explicit values 1 and 2, so zero matches neither member.
 */
namespace Lanbero.RobotManager.Server.Code
{
	public enum VersionTypes
	{
		DemoVersion = 1,
		LicensedVersion = 2,
	}
}
