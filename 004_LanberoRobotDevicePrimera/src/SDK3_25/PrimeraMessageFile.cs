/*
 * Declares an internal class that holds no state and has only an empty constructor.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25
{
    class PrimeraMessageFile
    {
        public PrimeraMessageFile()
        {
        }
    }
}
