/*
 * Chooses whether person name comparison is case sensitive; CaseSensitive is zero and the default.
 */
namespace Lanbero.RobotManager.Server
{
	public enum PersonNameComparisonOptions
	{
		CaseSensitive,
		CaseInsensitive,
	}
}
