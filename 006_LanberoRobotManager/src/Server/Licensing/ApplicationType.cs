/*
 * Holds a single application type member with the explicit value 4.
 */
namespace Lanbero.RobotManager.Server.Licensing
{
	public enum ApplicationType
	{
		RobotManager = 4,
	}
}
