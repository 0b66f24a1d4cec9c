/*
 * Picks a MediumEncrypter from the order's medium type flags, testing patient, collection and
 * backup in that order; each of the three yields a PatientCDMediumEncrypter.
 */
using System;
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.Server.Manager
{
    public class MediumEncrypterFactory
    {
        #region Methods

        public static MediumEncrypter CreateMediumEncrypter(Order order) {
            if (order == null)
                throw new ArgumentNullException("order");

            if (order.MediumType.IsPatientMedium)
                return new PatientCDMediumEncrypter();

            if (order.MediumType.IsCollectionMedium)
                return new PatientCDMediumEncrypter();

            if (order.MediumType.IsBackupMedium)
                return new PatientCDMediumEncrypter();

            // Reached only when none of the three flags is set; the message names the medium type.
            throw new NotSupportedException(string.Format("No MediumEncrypter supports order type {0}", order.MediumType.Name));
        }

        #endregion Methods
    }
}
