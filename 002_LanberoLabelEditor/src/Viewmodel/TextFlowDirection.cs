/*
 * The direction in which a rounded text runs along its circle from its start angle: clockwise
 * (letters upright on the outside, read on the top of a disc) or counterclockwise (letters upright
 * on the inside, read on the bottom). Stored by name in label files.
 */
namespace Lanbero.LabelEditor.Viewmodel
{
    public enum TextFlowDirection
    {
        Clockwise = 0,
        CounterClockwise = 1
    }
}
