/*
 * Plain data holder pairing a numeric info code with its text.
 */
namespace Lanbero.RobotDevice.Primera
{
    public class PrimeraSystemInfoBlock
    {
        public int InfoNumber;
        public string InfoString;
    }
}
