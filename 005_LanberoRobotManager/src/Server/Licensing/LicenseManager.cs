namespace Lanbero.RobotManager.Server.Licensing
{
    /// <summary>
    /// Creates the licence the server checks: the dongle licence (demo mode where no dongle is to be had).
    /// </summary>
    public static class LicenseManager
    {
        public static ILicense CreateLicense()
        {
            return new DongleLicense();
        }
    }
}
