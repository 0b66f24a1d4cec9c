/*
 * Carries a failed query's exception to QueryFailed subscribers, together with the multi-source
 * find SCU involved, which is null when the worker's own catch reports it.
 */
using System;
using Lanbero.RobotManager.ActiveMediaCreator.Dicom;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(MultiSourceFindScu findScu, Exception e)
        {
            this.FindScu = findScu;
            this.Exception = e;
        }

        public MultiSourceFindScu FindScu { get; private set; }
        public Exception Exception { get; private set; }
    }
}
