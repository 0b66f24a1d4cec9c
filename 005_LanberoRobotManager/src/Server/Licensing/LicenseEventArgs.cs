/*
 * Event data carrying the LicenseState reported with a license change, fixed at construction.
 */
using System;

namespace Lanbero.RobotManager.Server.Licensing
{
    public class LicenseEventArgs : EventArgs
    {
        public LicenseEventArgs(LicenseState licenseState)
        {
            this.NewState = licenseState;
        }

        public LicenseState NewState { get; private set; }
    }
}
