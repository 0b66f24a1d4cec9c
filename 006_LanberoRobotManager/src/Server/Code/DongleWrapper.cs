using System;

using Lanbero.RobotDevice;

namespace Lanbero.RobotManager.Server.Code
{
    public class DongleWrapper
    {
        /// <summary>
        /// Gets the time the wrapper was created
        /// </summary>
        public DateTime CreationTime { get { return _CreationTime; } }

        /// <summary>
        /// Gets the version type of the dongle
        /// </summary>
        public VersionTypes VersionType { get { return GetLicenseType(); } }

        /// <summary>
        /// Creation time of the wrapper
        /// </summary>
        private DateTime _CreationTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="DongleWrapper"/> class.
        /// </summary>
        public DongleWrapper()
        {
            this._CreationTime = DateTime.Now;
        }

        /// <summary>
        /// Gets the license type of the dongle.
        /// </summary>
        /// <returns></returns>
        private VersionTypes GetLicenseType()
        {
            return VersionTypes.DemoVersion;
        }
    }
}
