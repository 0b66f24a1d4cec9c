
namespace Lanbero.RobotDevice.Primera
{
    /// <summary>
    /// Declares system-wide queries: whether a drive is free, the first robot name, the non-OK
    /// status, and connecting robots.
    /// </summary>
    public interface IPrimeraSystemStatus
    {
        bool CanGetNewJob();
        string ResolvePrimeraRobotName();
        string GetActualSystemStatus();

        void ConnectToRobots();


    }
}
