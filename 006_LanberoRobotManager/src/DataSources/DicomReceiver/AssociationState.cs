/*
 * Lists the states an association can be in; Unknown comes first, so it is the zero default.
 */
namespace Lanbero.RobotManager.DataSources.DicomReceiver
{
    public enum AssociationState
    {
        Unknown,
        Connecting,
        Established,
        Rejected,
        Released,
        Aborted,
        NetworkError
    }
}
