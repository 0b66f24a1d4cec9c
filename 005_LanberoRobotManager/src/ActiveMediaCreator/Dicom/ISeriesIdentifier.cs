/*
 * Identifies a series by its instance UID and the study it belongs to.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Dicom
{
    public interface ISeriesIdentifier
    {
        IStudyIdentifier StudyIdentifier { get; }
        string SeriesInstanceUid { get; }
    }
}
