using System;
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Factory object which creates different kind of medium compilers for each different medium type.
    /// </summary>
    public static class MediumCompilerFactory
    {
        /// <summary>
        /// Create a <see cref="MediumCompiler"/> object for a <see cref="MediumType"/>
        /// </summary>
        /// <param name="order">The <see cref="Order"/> must contain a valid instance of a <see cref="MediumType"/>.</param>
        public static MediumCompiler CreateMediumCompiler(Order order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (order.MediumType.IsPatientMedium)
            {
                return new PatientCDMediumCompiler();
            }
            else if (order.MediumType.IsCollectionMedium)
            {
                return new PatientCDMediumCompiler();
            }
            else if (order.MediumType.IsBackupMedium)
            {
                return new BackupCDMediumCompiler();
            }
            else
                throw new NotSupportedException(string.Format("No MediumCompiler supports order type {0}", order.MediumType.Name));

        }

    }
}
