/*
 * Priorities rise with value from Low at 1 to Highest at 4; zero matches no member.
 */
namespace Lanbero.RobotManager.Server.Entities
{
    public enum Priority
    {
        Low = 1,
        Medium = 2,
        High = 3,
        Highest = 4 
    }
}
