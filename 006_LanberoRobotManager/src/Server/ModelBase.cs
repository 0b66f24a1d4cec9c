/*
 * Base class of the server's observable models (ClientManager, the DICOM receiver and its
 * statistics): the property-change notification of the MVVM framework.
 */
using MVVMFramework;

namespace Lanbero.RobotManager.Server
{
    public abstract class ModelBase : NotifyingObject
    {
    }
}
