/*
 * Enumerates three client sources; with no explicit values, AssignedToAETitle is zero and the
 * default.
 */
namespace Lanbero.RobotManager.Server
{
    public enum ClientSource
    {
        AssignedToAETitle,
        ReferringPhysician,
		DefaultClient
	}
}
