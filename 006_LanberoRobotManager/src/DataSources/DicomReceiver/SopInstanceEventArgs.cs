/*
 * Carries a received SOP instance as event data. The derived type also carries the remote
 * application entity title, the local port and the remote endpoint of the association the instance
 * arrived on. Both constructors check their arguments before storing them, and every value is
 * read-only afterwards, so a handler sees exactly what was passed at construction.
 */
using System;
using Lanbero.RobotManager.Server.Entities;
using System.Net;

namespace Lanbero.RobotManager.DataSources.DicomReceiver
{
    public class SopInstanceEventArgs : EventArgs
    {
        #region private member

        /// <summary>
        /// Assigned only in the constructor, after the null check, so it is never null once
        /// construction succeeds.
        /// </summary>
        private SopInstance _SopInstance;

        #endregion

        public SopInstanceEventArgs(SopInstance sopInstance)
        {
            // Rejecting null here lets handlers read SopInstance without checking it first.
            if (sopInstance == null)
            {
                throw new ArgumentNullException("sopInstance");
            }

            _SopInstance = sopInstance;
        }

        public SopInstance SopInstance
        {
            get
            {
                return _SopInstance;
            }
        }
    }

    /// <summary>
    /// base(sopInstance) runs before this constructor's own checks, so a null SOP instance is
    /// rejected before port or endpoint are looked at.
    /// </summary>
    public class SopInstanceComEventArgs :SopInstanceEventArgs
    {
        #region private members

        private string _AETitle;
        private int _Port;
        private IPEndPoint _EndPoint;

        #endregion

        public SopInstanceComEventArgs(SopInstance sopInstance, string aeTitle, int port, IPEndPoint endpoint)
            : base(sopInstance)
        {
            if (string.IsNullOrEmpty("aeTitle")) {
                throw new ArgumentNullException("aeTitle");
            }
            // Accepts 0 through 65535, the range of a TCP port number; for example -1 or 65536
            // throws.
            if(port < 0 || port > 65535 )
            {
                throw new ArgumentNullException("port");
            }
      
            // A null endpoint throws, so handlers can read EndPoint without a null check.
            if(endpoint == null)
            {
                throw new ArgumentNullException("endpoint");
            }

            _AETitle = aeTitle;
            _Port = port;
            _EndPoint = endpoint;
        }

        /// <summary>
        /// AETitle of the other SCU (client)
        /// </summary>
        public string AETitle
        {
            get
            {
                return _AETitle;
            }
        }

        /// <summary>
        /// Port (Device) on this machine communitated with.
        /// </summary>
        public int Port
        {
            get
            {
                return _Port;
            }
        }

        /// <summary>
        /// Endpoint on remote host that was communicated with.
        /// </summary>
        public IPEndPoint EndPoint
        {
            get
            {
                return _EndPoint;
            }
        }
    }
}
