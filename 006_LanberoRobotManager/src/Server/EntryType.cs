/*
 * Lists eight entry kinds with implicit values, from PageEntry at zero to FooterEntry at seven.
 */
namespace Lanbero.RobotManager.Server
{
    public enum EntryType
    {
        PageEntry,
        PrimaryInfo,
        PatientEntry,
        StudyEntry,
        SerieEntry,
        ImageEntry,
        HeaderEntry,
        FooterEntry
    }
}
