/*
 * Identifies one SOP instance by its UID and the series containing it.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Dicom
{
    public interface ISopInstanceIdentifier
    {
        ISeriesIdentifier SeriesIdentifier { get; }
        string SopInstanceUid { get; }
    }
}
