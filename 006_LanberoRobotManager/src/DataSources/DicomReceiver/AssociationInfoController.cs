/*
 * Links a DicomServer's network events to an AssociationInfo by turning each event into a state on
 * that info object. The constructor checks both arguments for null, subscribes handlers to six
 * server events and then marks the association as Connecting. From then on the state moves only as
 * the server raises events: established, rejected, released, aborted or network error. A network
 * close leaves the state unchanged. Because the info object only notifies on real changes,
 * repeated events with the same outcome produce a single notification.
 */
using System;
using Lanbero.RobotManager.Server;
using ClearCanvas.Dicom.Network;

namespace Lanbero.RobotManager.DataSources.DicomReceiver
{
    public class AssociationInfoController
    {
        private DicomServer _Server;
        private AssociationInfo _Info;

        public AssociationInfoController(DicomServer server, AssociationInfo info)
        {
            if (server == null)
                throw new ArgumentNullException("server");
            if (info == null)
                throw new ArgumentNullException("info");
            _Server = server;
            _Info = info;
            _Server.AssociationAborted += new NetworkBase.AssociationAbortedEventHandler(ServerAssociationAborted);
            _Server.AssociationEstablished += new NetworkBase.AssociationEstablishedEventHandler(ServerAssociationEstablished);
            _Server.AssociationRejected += new NetworkBase.AssociationRejectedEventHandler(ServerAssociationRejected);
            _Server.AssociationReleased += new NetworkBase.AssociationReleasedEventHandler(ServerAssociationReleased);
            _Server.NetworkError += new NetworkBase.NetworkErrorEventHandler(ServerNetworkError);
            _Server.NetworkClosed += new NetworkBase.NetworkClosedEventHandler(ServerNetworkClosed);
            // Set only after all handlers are attached. It goes through the Info property, so the
            // info object's change notification fires.
            Info.AssociationState = AssociationState.Connecting;
        }

        /// <summary>
        /// No state change on close, so the last state stays visible, for example Released or
        /// Aborted.
        /// </summary>
        private void ServerNetworkClosed(object data)
        {
        }

        private void ServerNetworkError(object data)
        {
            Info.AssociationState = AssociationState.NetworkError;
        }

        private void ServerAssociationReleased(AssociationParameters assoc)
        {
            Info.AssociationState = AssociationState.Released;
        }

        /// <summary>
        /// The reject source and reason are dropped. Only the Rejected state is recorded.
        /// </summary>
        private void ServerAssociationRejected(DicomRejectSource source, DicomRejectReason reason)
        {
            Info.AssociationState = AssociationState.Rejected;
        }

        private void ServerAssociationEstablished(AssociationParameters assoc)
        {
            Info.AssociationState = AssociationState.Established;
        }

        /// <summary>
        /// The abort reason is dropped. Only the Aborted state is recorded.
        /// </summary>
        private void ServerAssociationAborted(AssociationParameters assoc, DicomAbortReason reason)
        {
            Info.AssociationState = AssociationState.Aborted;
        }

        public DicomServer Server
        {
            get { return _Server; }
        }

        public AssociationInfo Info
        {
            get { return _Info; }
        }
    }
}
