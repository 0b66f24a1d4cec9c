/*
 * Reports the state of an SCU operation: not started, in progress, completed successfully, or
 * ended by cancellation, timeout or one of several failure kinds.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    /// <summary>
    /// http://dicom.nema.org/medical/dicom/current/output/chtml/part07/chapter_C.html
    /// </summary>
    public enum ScuStatus
    {
        NotRunning,
        Running,
        SuccessfullyCompleted,
        TimeoutExpired,
        Canceled,
        Failed,
        ConnectFailed,
        AssociationRejected,
        NetworkError,
        UnexpectedMessage
    }
}
