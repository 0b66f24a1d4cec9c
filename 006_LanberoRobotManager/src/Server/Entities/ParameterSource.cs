/*
 * Lists three parameter sources with explicit values; KnownAETitle is zero and therefore the
 * default.
 */
namespace Lanbero.RobotManager.Server.Entities
{
	public enum ParameterSource
	{
		KnownAETitle = 0,
		Client = 1,
		Default = 2
	}
}
