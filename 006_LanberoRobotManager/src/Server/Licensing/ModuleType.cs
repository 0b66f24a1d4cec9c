/*
 * Module types carry the explicit values 5 to 9, so values below 5 match no member.
 */
namespace Lanbero.RobotManager.Server.Licensing
{
	public enum ModuleType
	{
		BackupMediumSupport = 5,
		BlueRayMediumSupport = 6,
		MultiClientSupport = 7,
		Version3 = 8,
		MediaCreator = 9
	}
}
