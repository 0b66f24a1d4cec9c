/*
 * Holds the parameters of one incoming DICOM association together with its current state, which
 * starts at Unknown and is changed from outside, for example by the controller that listens to the
 * server. The parameters are fixed at construction and may not be null. The state raises a
 * property-changed notification through the base class only when it really changes.
 */
using System;
using Lanbero.RobotManager.Server;
using ClearCanvas.Dicom.Network;

namespace Lanbero.RobotManager.DataSources.DicomReceiver
{
    public class AssociationInfo : ModelBase
    {
        private AssociationParameters _Association;
        private AssociationState _AssociationState;

        public AssociationInfo(AssociationParameters association)
        {
            if (association == null)
                throw new ArgumentNullException("association");

            _Association = association;
            // Goes through the property setter rather than the field, so the equality check and
            // notification apply here as well.
            AssociationState = AssociationState.Unknown;
        }

        /// <summary>
        /// Gets the association parameters received from the incoming C-ASSOCIATE request.
        /// </summary>
        public AssociationParameters AssociationParams
        {
            get { return _Association; }
        }

        /// <summary>
        /// Gets the association state.
        /// </summary>
        public AssociationState AssociationState
        {
            get { return _AssociationState; }
            set
            {
                // Assigning the state it already has does nothing, so listeners see only real
                // transitions, such as Connecting to Established.
                if (value != _AssociationState)
                {
                    _AssociationState = value;

                    OnPropertyChanged("AssociationState");
                }
            }
        }
    }
}
