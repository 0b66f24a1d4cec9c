/*
 * The order list's names for an order's pause steps. The server keeps pausing and paused as the
 * order's state (OrderState), so these stand for those states.
 */
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.WebGUI.Core
{
    public enum OrderOperation
    {
        Pausing = OrderState.Pausing,
        Paused = OrderState.Paused
    }
}
