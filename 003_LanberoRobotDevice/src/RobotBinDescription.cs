/*
 * Describes one bin of a robot model: its number, a label, the roles it can take, and whether its
 * current role is output.
 */
namespace Lanbero.RobotDevice
{
    public class RobotBinDescription
    {
        public int BinNumber { get; set; }
        public string Description { get; set; }
        public bool CanActAsInput { get; set; }
        public bool CanActAsOutput { get; set; }
        public bool IsCurrentRoleOutput { get; set; }
    }
}
