/*
 * Selects how much is moved: a whole patient, a study, a series or one instance.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public enum MoveType
    {
        CompletePatient,
        AllSeriesOfStudy,
        AllSopInstancesOfSerie,
        SingleSopInstance
    }
}
