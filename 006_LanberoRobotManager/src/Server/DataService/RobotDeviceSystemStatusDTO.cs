/*
 * Carries a snapshot of the robot device's status and of the settings it needs, as a data contract
 * that the data service sends to clients as a serialized string.
 */
using System;
using System.Runtime.Serialization;

namespace Lanbero.RobotManager.Server.DataService
{	
	[DataContract]
	public class RobotDeviceSystemStatusDTO
	{
		[DataMember]
		public String BrandType { get; set; }
		[DataMember]
		public String Status { get; set; }
		[DataMember]
		public String ErrorCode { get; set; }
		[DataMember]
		public String ErrorString { get; set; }
		[DataMember]
		public bool NeedsHotfolder { get; set; }
		[DataMember]
		public bool NeedsHost { get; set; }
	}
}
