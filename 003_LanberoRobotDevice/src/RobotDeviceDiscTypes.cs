/*
 * Numbers the disc types a robot device handles; CDR and BDR share CD's and BD's values.
 */
namespace Lanbero.RobotDevice
{
    public enum RobotDeviceDiscTypes
    {
        CD = 1,
        DVD = 2,
        DVD_DL = 3,
        BD = 4,

        /// <summary>
        /// Aliases equal their base members, so casting 1 yields CD.
        /// </summary>
        CDR = CD,
        BDR = BD
    }
}
