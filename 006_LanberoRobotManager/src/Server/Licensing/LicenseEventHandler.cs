/*
 * Declares the handler signature for license events, taking a sender and LicenseEventArgs.
 */
namespace Lanbero.RobotManager.Server.Licensing
{
	public delegate void LicenseEventHandler(object sender, LicenseEventArgs e);
}
