namespace Lanbero.RobotManager.Server.Licensing
{
    public enum ModuleType
    {
        BackupMediumSupport = 5,
        BlueRayMediumSupport = 6,
        MultiClientSupport = 7,
        // ReSharper disable once InconsistentNaming
        Version3 = 8,
        // ReSharper disable once InconsistentNaming
        MediaCreator = 9
    }
}
