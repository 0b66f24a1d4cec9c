/*
 * Internal class whose only member is an empty parameterless constructor.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_1
{
    class PrimeraMessageFile
    {
        public PrimeraMessageFile()
        {

        }
    }
}
