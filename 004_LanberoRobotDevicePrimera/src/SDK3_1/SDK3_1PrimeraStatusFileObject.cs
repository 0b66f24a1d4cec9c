/*
 * Status file object for the SDK3_1 driver; it adds nothing and passes every argument to the base
 * constructor.
 */
using log4net;

namespace Lanbero.RobotDevice.Primera.SDK3_1
{
    public class SDK3_1PrimeraStatusFileObject : PrimeraStatusFileObject
    {
        public SDK3_1PrimeraStatusFileObject(string index, string ID, string filename, bool createBackupFile)
            : base(index, ID, filename, createBackupFile)
        {
        }
    }
}
