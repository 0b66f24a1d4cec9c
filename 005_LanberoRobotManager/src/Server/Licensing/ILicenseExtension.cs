/*
 * Derives RobotManager licensing answers from an ILicense by combining its application check with
 * module checks for the RobotManager application; every method returns false for a null license.
 */
namespace Lanbero.RobotManager.Server.Licensing
{
    public static class ILicenseExtension
    {
        public static bool CheckRobotManager3Licensed(this ILicense license, out bool isLimited)
        {
            // Preset so that a null license also reports limited mode.
            isLimited = true;
            if (license == null)
            {
                return false;
            }

            bool isRobotManager3FeatureLicensed = license.CheckIsApplicationLicensed((int)ApplicationType.RobotManager, out isLimited);
            // Both the application check and the Version3 module check must pass, while isLimited
            // comes from the application check alone.
            bool isRobotManager3ResoucesAccessible = license.CheckIsModuleLicensed((int)ApplicationType.RobotManager, 
                (int)ModuleType.Version3);

            return isRobotManager3FeatureLicensed && isRobotManager3ResoucesAccessible;
        }

        public static bool CheckRobotManager3ModuleLicensed(this ILicense license, ModuleType module)
        {
            if (license == null)
            {
                return false;
            }

            bool isLimited;
            // Only isLimited is used here; the application check's own result is ignored.
            license.CheckIsApplicationLicensed((int)ApplicationType.RobotManager, out isLimited);

            if (isLimited)
                return true; // Modules are not protectable in limited mode

            bool isRobotManager3ResoucesAccessible = license.CheckIsModuleLicensed((int)ApplicationType.RobotManager, (int)ModuleType.Version3);
            // In full mode, a module needs both the Version3 bit and its own bit.
            bool isModuleLicensed = license.CheckIsModuleLicensed((int)ApplicationType.RobotManager, (int)module);

            return isRobotManager3ResoucesAccessible && isModuleLicensed;
        }

        /// <summary>
        /// This and the following module helpers route through CheckRobotManager3ModuleLicensed, so
        /// limited mode answers true and otherwise the module bit decides.
        /// </summary>
        public static bool CheckBlueRaySupportLicensed(this ILicense license)
        {
            if (license == null)
            {
                return false;
            }

            return license.CheckRobotManager3ModuleLicensed(ModuleType.BlueRayMediumSupport);
        }

        public static bool CheckMultiClientSupportLicensed(this ILicense license)
        {
            if (license == null)
            {
                return false;
            }

            return license.CheckRobotManager3ModuleLicensed(ModuleType.MultiClientSupport);
        }

        public static bool CheckBackupMediumSupportLicensed(this ILicense license)
        {
            if (license == null)
            {
                return false;
            }

            return license.CheckRobotManager3ModuleLicensed(ModuleType.BackupMediumSupport);
        }

        /// <summary>
        /// Needs non-limited mode, a passing application check and the MediaCreator module; unlike
        /// the other modules, it is never granted by limited mode.
        /// </summary>
        public static bool CheckMediaCreatorLicensed(this ILicense license)
        {
            if (license == null)
            {
                return false;
            }

            bool isLimited = true;
            bool isRobotManager3FeatureLicensed = license.CheckIsApplicationLicensed((int)ApplicationType.RobotManager, out isLimited);

            if (isLimited)  // Limited mode does not support MediaCreator
                return false;

            if (!isRobotManager3FeatureLicensed)
                return false;

            return license.CheckRobotManager3ModuleLicensed(ModuleType.MediaCreator);
        }
    }
}
