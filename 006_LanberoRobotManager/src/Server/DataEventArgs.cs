/*
 * Event data carrying a client, a medium type, one SOP instance and a metadata dictionary. All are
 * set once in the constructor and are read-only to consumers. Nothing is checked for null, and the
 * dictionary is the caller's own instance, not a copy.
 */
using Lanbero.RobotManager.Server.Entities;
using System;
using System.Collections.Generic;

namespace Lanbero.RobotManager.Server
{
    public class DataEventArgs : EventArgs
    {
        public DataEventArgs(Client client, MediumType mediumType, SopInstance sopInstance, Dictionary<string, object> metadata)
        {
            Client = client;
            MediumType = mediumType;
            SopInstance = sopInstance;
            Metadata = metadata;
        }

        public Client Client { get; private set; }
        public MediumType MediumType { get; private set; }
        public SopInstance SopInstance { get; private set; }
        public Dictionary<string, object> Metadata { get; private set; }
    }
}
