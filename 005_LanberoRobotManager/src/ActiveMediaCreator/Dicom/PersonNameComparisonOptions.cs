/*
 * Chooses whether person names are compared with or without regard to letter case.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Dicom
{
    public enum PersonNameComparisonOptions
    {
        CaseSensitive,
        CaseInsensitive
    }
}
