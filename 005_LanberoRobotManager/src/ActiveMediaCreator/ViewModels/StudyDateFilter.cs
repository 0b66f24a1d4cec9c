/*
 * Lists the relative study-date ranges offered for narrowing query results, from today to the last
 * month.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public enum StudyDateFilter
    {
        All,
        Today,
        Yesterday,
        LastWeek,
        LastMonth
    }
}
