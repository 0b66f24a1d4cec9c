/*
 * Serializable description of one active DICOM connection: calling and called AE titles, remote
 * host, local port, and bytes read and sent.
 */
using System.Runtime.Serialization;

namespace Lanbero.RobotManager.Server.DataService
{
  [DataContract]
  public class DicomServerDTO
  {
    [DataMember]
    public int DicomServerHash { get; set; }

    [DataMember]
    public string CallingAE { get; set; }

    [DataMember]
    public string CalledAE { get; set; }

    [DataMember]
    public string RemoteHost { get; set; }

    [DataMember]
    public int LocalPort { get; set; }

    [DataMember]
    public long TotalBytesRead { get; set; }

    [DataMember]
    public long TotalBytesSent { get; set; }

    /// <summary>
    /// Builds a one-line summary from the calling AE, remote host, called AE and local port.
    /// </summary>
    public override string ToString()
    {
      return string.Format("'{0} @ '{1} calling '{2}' on Port '{3}'", CallingAE, RemoteHost, CalledAE, LocalPort);
    }
  }
}
