/*
 * Tests application and module bits on a dongle; the module key text can be set, while the dongle
 * key text is read-only.
 */
namespace Lanbero.RobotManager.Server.Licensing
{
    public interface IDongleLicense
    {
        bool CheckDongleBit(int applicationBit);
        bool CheckModuleKeyBit(int applicationBit, int moduleBit);
        string ModuleKeyText { get; set; }
        string DongleKeyText { get; }
    }
}
