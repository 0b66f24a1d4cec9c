/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    class PrimeraMessageFile
    {
        public PrimeraMessageFile()
        {
        }
    }
}
