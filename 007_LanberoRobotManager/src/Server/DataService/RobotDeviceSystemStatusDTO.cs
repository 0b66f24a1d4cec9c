/*
 * Serializable status of the robot device: brand, status text, error code and error string, and
 * whether a hotfolder or a host is needed.
 */
using System.Runtime.Serialization;

namespace Lanbero.RobotManager.Server.DataService
{

  [DataContract]
  public class RobotDeviceSystemStatusDTO
  {
    [DataMember]
    public string BrandType { get; set; }

    [DataMember]
    public string Status { get; set; }

    [DataMember]
    public string ErrorCode { get; set; }

    [DataMember]
    public string ErrorString { get; set; }

    [DataMember]
    public bool NeedsHotfolder { get; set; }

    [DataMember]
    public bool NeedsHost { get; set; }
  }
}
