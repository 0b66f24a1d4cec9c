/*
 * Declares two event handler signatures, each taking a sender and its own event-args type.
 */
namespace Lanbero.RobotManager.DataSources.DicomReceiver
{
	public delegate void SopInstanceComHandler(object sender, SopInstanceComEventArgs e);
	public delegate void SopInstanceHandler(object sender, SopInstanceEventArgs e);
}
