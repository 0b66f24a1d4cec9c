/*
 * Contract for a source that raises NewData events carrying DataEventArgs to its subscribers.
 */
using System;

namespace Lanbero.RobotManager.Server
{
    public interface IDataSource
    {
        event EventHandler<DataEventArgs> NewData;
    }
}
