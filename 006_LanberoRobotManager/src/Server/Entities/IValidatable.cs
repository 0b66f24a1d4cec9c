/*
 * Declares an assembly-internal contract: implementers expose one parameterless Validate method
 * that returns void.
 */
namespace Lanbero.RobotManager.Server.Entities
{
    interface IValidatable
    {
        void Validate();
    }
}
