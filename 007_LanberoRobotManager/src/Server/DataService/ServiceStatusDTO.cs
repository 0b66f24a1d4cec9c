/*
 * Serializable service-wide status: low disk space, demo mode, demo expiry and the number of
 * active associations.
 */
using System.Runtime.Serialization;

namespace Lanbero.RobotManager.Server.DataService
{
  [DataContract]
  public class ServiceStatusDTO
  {
    [DataMember]
    public bool IsDiskSpaceLow { get; set; }

    [DataMember]
    public bool IsDemo { get; set; }

    [DataMember]
    public bool HasDemoExpired { get; set; }

    [DataMember]
    public int NumberOfActiveAssociations { get; set; }
  }
}
