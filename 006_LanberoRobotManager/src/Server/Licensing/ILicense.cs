/*
 * Reports whether the application is licensed, with a demo-mode flag, and whether a module bit is
 * licensed; status polling is started and stopped by the caller, and changes arrive through
 * LicenseChanged.
 */
namespace Lanbero.RobotManager.Server.Licensing
{
    public interface ILicense
    {
        bool CheckIsApplicationLicensed(int application, out bool isDemoMode);
        bool CheckIsModuleLicensed(int applicationBit, int moduleBit);
        event LicenseEventHandler LicenseChanged;
        void StartPollingStatus();
        void StopPollingStatus();
    }
}
