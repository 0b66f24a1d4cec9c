/*
 * Abstract base whose subclasses implement EncryptMedium, applying a password to a given Medium.
 */
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.Server.Manager
{
    public abstract class MediumEncrypter
    {
        #region Methods

        public abstract void EncryptMedium(Medium medium, string Password);

        #endregion Methods
    }
}
