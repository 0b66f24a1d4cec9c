/*
 * Serializable status of one DICOM receiver: its local AE title and port, whether it is listening,
 * byte counters and the list of active connections.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Lanbero.RobotManager.Server.DataService
{
  [DataContract]
  public class DicomReceiverStatusDTO
  {
    /// <summary>
    /// The list is created here so a newly constructed instance has an empty ActiveConnections
    /// rather than null. Because the setter is private, callers add to this list instead of
    /// replacing it.
    /// </summary>
    public DicomReceiverStatusDTO()
    {
      ActiveConnections = new List<DicomServerDTO>();
    }

    [DataMember]
    public string LocalAETitle { get; set; }

    [DataMember]
    public int LocalPort { get; set; }

    [DataMember]
    public bool IsListening { get; set; }

    [DataMember]
    public ulong IncomingBytes { get; set; }

    [DataMember]
    public ulong OutgoingBytes { get; set; }

    [DataMember]
    public List<DicomServerDTO> ActiveConnections { get; private set; }

    public override string ToString()
    {
      // Example: AE title "ARCHIVE", port 104 and listening give "'ARCHIVE' on Port 104 - Online".
      return string.Format("'{0}' on Port {1} - {2}", LocalAETitle, LocalPort, IsListening ? "Online" : "Offline");
    }
  }
}
