/*
 * Identifies a study by its instance UID and the patient it belongs to.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Dicom
{
    public interface IStudyIdentifier
    {
        IPatientIdentifier PatientIdentifier { get; }
        string StudyInstanceUid { get; }
    }
}
