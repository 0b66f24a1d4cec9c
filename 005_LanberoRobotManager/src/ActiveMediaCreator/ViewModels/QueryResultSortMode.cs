/*
 * Lists the fields by which query results can be ordered, from patient name to study date.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public enum QueryResultSortMode
    {
        SortByPatientsName,

        SortByPatientId,

        SortByPatientsBirthdate,

        SortByStudyDate
    }
}
