/*
 * Exposes the robot manager's entity model over WCF Data Services and adds service operations and
 * interceptors that tie database edits to live server components. For each request the framework
 * builds a fresh entity context through CreateDataSource. The constructor picks up the shared
 * DICOM receiver, robot device, managers and license from static properties of RobotManagerServer.
 * Change interceptors react to edits: deleting a client first moves its dependent rows to the
 * super client in a separate context, and changing a setting value pushes it to the robot device
 * factory, the DICOM receiver or the license. Status operations gather state from those components
 * into data-contract objects and return them serialized as strings, while maintenance operations
 * write through their own short-lived contexts.
 */
using System;
using System.Collections.Generic;
using System.Data.Services;
using System.Data.Services.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ServiceModel.Web;
using System.Threading;
using Lanbero.Library;
using Lanbero.RobotDevice;
using Lanbero.RobotManager.DataSources.DicomReceiver;
using Lanbero.RobotManager.Server.Code;
using Lanbero.RobotManager.Server.Properties;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Licensing;
using Lanbero.RobotManager.Server.Manager;

namespace Lanbero.RobotManager.Server.DataService
{
	/// <summary>
	/// Entity sets of RobotManagerEntities become OData resources, methods marked WebGet become GET
	/// service operations, and interceptor attributes hook methods into queries and writes on the
	/// named sets.
	/// </summary>
	public class RobotManagerDataService : DataService<RobotManagerEntities>
	{
		private static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(RobotManagerDataService));

		private DicomReceiver DicomReceiver { get; set; }
		private IRobotDevice RobotDevice { get; set; }
		private DeviceManager DeviceManager { get; set; }
	    private LoggingManager LoggingManager { get; set; }
        private ClientManager ClientManager { get; set; }
        private ILicense License { get; set; }
        private SynchronizationContext SyncContext { get; set; }

        /// <summary>
        /// Create and return the instance of the data source that this WCF Data Service
        /// exposes.
        /// </summary>
        protected override RobotManagerEntities CreateDataSource()
        {
            // We have to create data source on create because the base-implementation creates
            // newer objects. We need these objects for updating, deleting, inserting, etc.
            return new RobotManagerEntities(RobotManagerServer.EntityConnectionString);
        }

		/// <summary>
		/// This constructor is called by .NET-Framework for requests which use properties of this class
		/// so it's an safe place to take references of all needed objects.
		/// </summary>
	    public RobotManagerDataService()
	    {
	        // Falls back to a plain SynchronizationContext when the request thread has none, so
	        // SyncContext is never null.
	        SyncContext = SynchronizationContext.Current ?? new SynchronizationContext();

	        // The service owns none of these objects; it only copies references to the
	        // process-wide instances on RobotManagerServer, so those static properties need to be
	        // set before requests arrive, otherwise these fields stay null.
	        DicomReceiver = RobotManagerServer.DicomReceiver;
			RobotDevice = RobotManagerServer.RobotDevice;
			DeviceManager = RobotManagerServer.DeviceManager;

	        LoggingManager = RobotManagerServer.LoggingManager;
	        ClientManager = RobotManagerServer.ClientManager;
            License = RobotManagerServer.License;
	    }
       
        // This method is called only once to initialize service-wide policies.
        public static void InitializeService(DataServiceConfiguration config)
        {
            // Verbose errors put exception details into error responses, every entity set allows
            // reading and writing, and every service operation allows reading.
            config.UseVerboseErrors = true;
            config.SetEntitySetAccessRule("*", EntitySetRights.All);
            config.SetServiceOperationAccessRule("*", ServiceOperationRights.AllRead);
            // Count and projection requests ($count, $inlinecount, $select) are only accepted with
            // protocol version V2, which is set below.
            config.DataServiceBehavior.AcceptCountRequests = true;
            config.DataServiceBehavior.AcceptProjectionRequests = true;

            // Needed to use the 'expand and count' method in RIA applications.
            config.DataServiceBehavior.MaxProtocolVersion = DataServiceProtocolVersion.V2;
        }

        #region Change-Interceptors

        [ChangeInterceptor("Devices")]
        public void DevicesChangedInterceptor(Device device, UpdateOperations op)
        {
        }

        /// <summary>
        /// Only client deletions are handled; inserts and updates pass through unchanged.
        /// </summary>
        [ChangeInterceptor("Clients")]
        public void ClientsChangedInterceptor(Client client, UpdateOperations op)
        {
            if (op == UpdateOperations.Delete)
            {
                // Uses its own context instead of CurrentDataSource, so the reassignments are
                // saved on their own, ahead of the delete that the data service applies after this
                // interceptor returns.
                using (var databaseForDelete = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
                {
                    try
                    {
                        Logger.DebugFormat("Trying to delete client with Id = {0}", client.ClientId.ToString());

                        // Get connection to database before we go in detail...
                        var superClient = databaseForDelete.Clients.FirstOrDefault(c => c.IsSuperClient);

                        // Assign all SOP-instances of deleted client to the default client.
                        Logger.DebugFormat("Assigning SOP-instances to default client.");
                        // If no client has IsSuperClient set, superClient is null and the SOP
                        // instances and orders below end up with no client instead of being
                        // reassigned.
                        var sopInstances = databaseForDelete.SopInstances
                                                            .Where(s => s.Client.ClientId == client.ClientId).ToList();
                        foreach (var sopInstance in sopInstances)
                        {
                            sopInstance.Client = superClient;
                        }

                        // Release associations between the deleted client and configured application entities, too.
                        Logger.Debug("Releasing associations of Application Entities.");
                        // Application entity titles are detached rather than reassigned, so they
                        // end up with no client at all.
                        var appEntities = databaseForDelete.AETitles
                                                           .Where(a => a.Client.ClientId == client.ClientId).ToList();
                        foreach (var appEntitiy in appEntities)
                        {
                            appEntitiy.Client = null;
                        }

                        // Take care of orders, too.
                        Logger.Debug("Assigning orders to default client.");
                        var orders = databaseForDelete.Orders
                                                      .Where(o => o.Client.ClientId == client.ClientId).ToList();
                        foreach (var order in orders)
                        {
                            order.Client = superClient;
                        }

                        // One SaveChanges commits the SOP instance, AE title and order changes
                        // together.
                        databaseForDelete.SaveChanges();
                        Logger.DebugFormat("Client was successfully deleted.");
                    }
                    catch (Exception e)
                    {
                        // Errors are logged and not rethrown, so a failure here does not stop the
                        // client delete itself.
                        Logger.ErrorFormat("Could not delete client (Id = {0}). Original message was: '{1}'",
                                           client.ClientId.ToString(), e.Message);
                    }
                }
            }
        }

	    /// <summary>
	    /// Reacts only to edits of existing settings rows; the switch keys on the lower-cased Name,
	    /// so 'HotFolder' and 'hotfolder' reach the same case, and names not listed are ignored.
	    /// </summary>
	    [ChangeInterceptor("Values")]
		public void ValuesChangedInterceptor(Values value, UpdateOperations op)
		{
			// Check for what has changed and update the corresponding things.
			if (op == UpdateOperations.Change)
			{
				switch (value.Name.ToLower())
				{
					case "hotfolder":
						{
							// Pushes the new value straight to the robot device factory singleton;
							// host and port below follow the same pattern.
							RobotDeviceFactory.GetInstance().SetHotfolder(value.Value);
						}
						break;

					case "robotdevicehost":
						{
							RobotDeviceFactory.GetInstance().SetHost(value.Value);
						}
						break;

					case "robotdevicehostport":
						{
							RobotDeviceFactory.GetInstance().SetPortOnHost(value.Value);
						}
						break;

					case "labeltemplatefolder":
					{
					    // Re-reads the cover formats through the data source after the label
					    // template folder changes; the password printout folder below does the
					    // same for its labels.
					    this.CurrentDataSource.GetUpdatedCoverFormats();
					}
					break;

                    case "passwordprintouttemplatefolder":
                        {
                            this.CurrentDataSource.GetUpdatedPasswordPrintoutLabels();
                        }
                        break;

					case "dicomreceiver.isonline":
						{
	                        // Only the exact string "1" switches the receiver on; any other value,
	                        // such as "0" or "true", stops it.
	                        if (value.Value == "1")
	                        {
	                            // Restart DICOMReceiver with new values.
	                            var ports = from PortMapping pm in ClientManager.PortMappings
	                                        select pm.Port;
                                // Listens with the configured local AE title on the ports of all
                                // client port mappings; the ports query is deferred, so
                                // PortMappings is read when the query is enumerated.
                                DicomReceiver.StartListening(Settings.Default.LocalAETitle, ports);
	                        }
	                        else
	                        {
	                            // VERY IMPORTANT: Stop DICOMReceiver!
	                            DicomReceiver.StopListening();
	                        }
						}
						break;

	                case "modulekey":
	                {
	                    // Stores the new module key text on the dongle license object this service
	                    // holds.
	                    var dongleLicense = License as IDongleLicense;
	                    dongleLicense.ModuleKeyText = value.Value;

                        Logger.DebugFormat("Modulekey was changed to '{0}'", value.Value);
                    }
	                break;

	                case "issingleclientmodeactive":
	                break;
				}
			}
		}

		#endregion

        #region Query-Interceptors

        /// <summary>
        /// The returned expression is applied as an extra filter to every query on MediaSizeTypes,
        /// so clients without the license never see the larger sizes.
        /// </summary>
        [QueryInterceptor("MediaSizeTypes")]
        public Expression<Func<MediaSizeType, bool>> OnMediaSizeTypes()
        {
            bool isLicensed = License.CheckIsModuleLicensed(4, 6);
            if (isLicensed)
            {
                // Builds m => true by hand, a filter that lets every media size through.
                var m = Expression.Parameter(typeof(MediaSizeType), "m");
                return Expression.Lambda<Func<MediaSizeType, bool>>(Expression.Constant(true), m);
            }
            else
            {
                // Without the license only sizes up to 9 * 1024 = 9216 MB pass: a 9216 MB entry is
                // kept, a 9217 MB entry is dropped.
                return m => (m.SizeInMb <= 9*1024);
            }
        }

        #endregion

        #region OnGet....

        /// <summary>
        /// SingleResult together with WebGet exposes the method as an HTTP GET operation returning
        /// one value; these license checks forward to the license object.
        /// </summary>
        [SingleResult]
        [WebGet]
        public bool IsMultiClientSupportLicensed()
        {
            return License.CheckMultiClientSupportLicensed();
        }

        [SingleResult]
        [WebGet]
        public bool IsQueryRetrieveModuleLicensed()
        {
            // Answers with the media creator license check.
            return License.CheckMediaCreatorLicensed();
        }

        [WebGet]
        [SingleResult]
        public bool IsBackupMediumSupportLicensed()
        {
            return License.CheckBackupMediumSupportLicensed();
        }

        [WebGet]
        [SingleResult]
        public bool IsBlueRaySupportLicensed()
        {
            return License.CheckBlueRaySupportLicensed();
        }

        [WebGet]
        [SingleResult]
        public bool IsRobotManager3Licensed()
        {
            bool isDemo;
            // The demo flag is discarded; only the licensed result is returned.
            return (License.CheckRobotManager3Licensed(out isDemo));
        }

        [SingleResult]
        [WebGet]
        public bool IsInDemoMode()
        {
            bool isDemo;
            // The reverse of the previous operation: the licensed result is discarded and only the
            // demo flag is returned.
            License.CheckRobotManager3Licensed(out isDemo);
            return isDemo;
        }

        [SingleResult]
        [WebGet]
        public String GetDongleKey()
        {
            // Returns null when the license is not dongle-based, because only IDongleLicense
            // carries a dongle key.
            if (License is IDongleLicense)
            {
                var dongleLicense = (License as IDongleLicense);
                return (dongleLicense.DongleKeyText);
            }
            return null;
        }

		[SingleResult]
		[WebGet]
		public String GetDicomReceiverStatus()
		{
		    // LocalPort is always sent as -1 here; the ports actually in use appear per connection
		    // in ActiveConnections.
		    var dicomReceiverStatus = new DicomReceiverStatusDTO
            {
                LocalAETitle = DicomReceiver.LocalAETitle,
                LocalPort = -1,
                IncomingBytes = DicomReceiver.Statistics.IncomingBytes,
                OutgoingBytes = DicomReceiver.Statistics.OutgoingBytes,
                IsListening = DicomReceiver.IsListening
            };

            // ToList takes a snapshot of the receiver's connections, so the loop works on a stable
            // copy while associations come and go; null entries are skipped.
            var lastActiveConnections = DicomReceiver.ActiveConnections.ToList();
            foreach (var server in lastActiveConnections)
            {
                if (server == null) continue;

                // DicomServerHash is the connection object's hash code, which lets a caller tell
                // connections apart between polls while the same object stays alive.
                var serverDto = new DicomServerDTO
                {
                    DicomServerHash = server.GetHashCode(),
                    CalledAE = server.AssociationParams.CalledAE,
                    CallingAE = server.AssociationParams.CallingAE,
                    RemoteHost = server.AssociationParams.RemoteEndPoint.Address.ToString(),
                    LocalPort = server.AssociationParams.LocalEndPoint.Port,
                    TotalBytesRead = (long)server.AssociationParams.TotalBytesRead,
                    TotalBytesSent = (long)server.AssociationParams.TotalBytesSent
                };
                dicomReceiverStatus.ActiveConnections.Add(serverDto);
            }

            // Returned as a serialized data-contract string rather than an entity, so clients
            // deserialize it into the matching DTO.
            return dicomReceiverStatus.DataContractSerialize();
		}

		[SingleResult]
		[WebGet]
		public String GetServiceStatus()
		{
		    var result = new ServiceStatusDTO();
            
            bool isDemo;
            // One license call yields both values: the demo flag and whether the product counts as
            // licensed.
            var isRobotManagerLicensed = License.CheckRobotManager3Licensed(out isDemo);

            result.IsDemo = isDemo;
            // Expired means demo mode without a valid license: isDemo true and licensed false
            // gives true; a licensed demo or a full license gives false.
            result.HasDemoExpired = isDemo && (!isRobotManagerLicensed);
            // Disk space is not checked here; the flag is always false.
            result.IsDiskSpaceLow = false;
		    // Counts the associations open at this moment.
		    result.NumberOfActiveAssociations = DicomReceiver.ActiveConnections.Count();

            return result.DataContractSerialize();
		}

		[WebGet]
		[SingleResult]
		public String GetRobotDeviceSystemStatus()
		{
			// Without a robot device the caller gets an empty string instead of a serialized
			// object.
			if (RobotDevice != null)
			{
				var result = new RobotDeviceSystemStatusDTO();
				// Status and error code enums are turned into text with ToDescription;
				// GetSystemStatus is called once per field.
				result.Status = RobotDevice.GetSystemStatus().Status.ToDescription();
				result.ErrorCode = RobotDevice.GetSystemStatus().ErrorCode.ToDescription();
				result.ErrorString = RobotDevice.GetSystemStatus().ErrorString;
				result.BrandType = RobotDevice.BrandType;
				result.NeedsHotfolder = RobotDevice.NeedsHotfolder;
				result.NeedsHost = RobotDevice.NeedsHost;

				var serializedResult = result.DataContractSerialize();
				return serializedResult;
			}
			return String.Empty;
		}

        [SingleResult]
        [WebGet]
        public String GetNewLogItems(String timeAsBinary)
        {
            // timeAsBinary is expected to be a decimal long produced by DateTime.ToBinary;
            // anything that fails to parse yields a serialized empty list.
            long time;
            if (Int64.TryParse(timeAsBinary, out time))
            {
                var timeStamp = DateTime.FromBinary(time);
                // Only items strictly newer than the timestamp are returned, so a client passing
                // the stamp of its last received item does not get that item again.
                var newLogItems = new List<LogItem>(LoggingManager.LogItems.Where(i => (i.TimeStamp > timeStamp)));
                return (newLogItems.DataContractSerialize());
            }
            return (new List<LogItem>().DataContractSerialize());
        }

        [WebGet]
        [SingleResult]
        public bool GetLocalPrinters()
        {
            // Synchronizes the password printer table with the installed print queues and returns
            // Refresh's result.
            var result = LocalPrinters.Refresh(CurrentDataSource);
            return result;
        }

        [WebGet]
        [SingleResult]
        public bool PrintPasswordPrintout(int orderId)
        {
            // Printing runs on a separate thread whose apartment state can still be set before it
            // starts; exceptions inside are logged, not passed to the caller.
            var printThread = new Thread(() =>
            {
                try
                {
                    Logger.DebugFormat("Starting to print password-printout");
                    PasswordPrintout.Reprint(orderId);
                    Logger.DebugFormat("Password-printout done.");
                }
                catch (Exception e)
                {
                    Logger.Error("Error while printing password label.", e);
                }
            });

            // STA has to be set before Start; calling SetApartmentState afterwards throws.
            printThread.SetApartmentState(ApartmentState.STA);
            printThread.Priority = ThreadPriority.BelowNormal;
            printThread.Start();
            // The request waits at most 30 seconds; if the print thread is still running then, it
            // is aborted and a timeout is logged.
            if (printThread.Join(TimeSpan.FromSeconds(30)) == false)
            {
                printThread.Abort();
                Logger.Error("Printing password label timed out.");
            }

            return true;
        }

        [WebGet]
        public System.Linq.IQueryable<CoverFormat> GetUpdatedCoverFormats()
	    {
	        // Delegates to the entity context, which returns the refreshed cover formats as a
	        // query.
	        return CurrentDataSource.GetUpdatedCoverFormats();
	    }

        [WebGet]
        public System.Linq.IQueryable<PasswordPrintoutLabel> GetUpdatedPasswordPrintoutLabels()
        {
            return CurrentDataSource.GetUpdatedPasswordPrintoutLabels();
        }

        [SingleResult]
        [WebGet]
        public bool SetMediumsToDone(int orderId)
        {
            // Works in its own context and saves directly, independent of the request's
            // CurrentDataSource.
            using (var database = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                try
                {
                    // Include loads the order's mediums in the same query; an unknown orderId
                    // leaves order null, and the exception that follows is caught and logged
                    // below.
                    var order = database.Orders.Include(o => o.Mediums).Where(o => (o.OrderId == orderId))
                                                                       .FirstOrDefault();

                    foreach (Medium medium in order.Mediums)
                    {
                        // Every medium is marked successful at 100 percent progress, and the order
                        // moves to ProcessingByBurnDevice and InProgress.
                        medium.StateOrd = (int)MediumJobStatusCodes.Success;
                        medium.Progress = 100;
                    }
                    order.Operation = Operation.ProcessingByBurnDevice;
                    order.StateOrd = (int)OrderState.InProgress;

                    database.SaveChanges();
                }
                catch (Exception e)
                {
                    Logger.ErrorFormat("Failed to set medium(s) to done - {0}", e.Message);
                }
            }

            return true;
        }

        [WebGet]
        [SingleResult]
        public bool ResetDatabase()
        {
            // Deletes every SOP instance, medium and order; no other table is touched.
            using (var database = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                try
                {
                    // DeleteObject only marks rows; nothing is removed until the single
                    // SaveChanges at the end.
                    foreach (SopInstance sopInstance in database.SopInstances)
                    {
                        database.DeleteObject(sopInstance);
                    }
                    foreach (Medium medium in database.Mediums)
                    {
                        database.DeleteObject(medium);
                    }
                    foreach (Order medium in database.Orders)
                    {
                        database.DeleteObject(medium);
                    }
                    database.SaveChanges();
                }
                catch (Exception e)
                {
                    // Failures are logged and reported to the caller by returning false.
                    Logger.ErrorFormat("Failed reset database - {0}", e.Message);
                    return false;
                }
            }
            return true;
        }

        #endregion
	}

    #region DataContract-Klassen

    /// <summary>
    /// Snapshot of the DICOM receiver built by GetDicomReceiverStatus and sent to clients as a
    /// serialized string.
    /// </summary>
    [DataContract]
    public class DicomReceiverStatusDTO
    {
        // Create-Constructor
        public DicomReceiverStatusDTO()
        {
            // The list is created here so ActiveConnections.Add works on a new object; the private
            // setter keeps callers from replacing it.
            ActiveConnections = new List<DicomServerDTO>();
        }

        [DataMember]
        public String LocalAETitle { get; set; }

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
            // For LocalAETitle STORE, LocalPort 5000 and IsListening true this gives 'STORE' on
            // Port 5000 - Online.
            return String.Format("'{0}' on Port {1} - {2}", LocalAETitle, LocalPort, IsListening ? "Online" : "Offline");
        }
    }

    /// <summary>
    /// Describes one active DICOM association inside DicomReceiverStatusDTO.ActiveConnections.
    /// </summary>
    [DataContract]
    public class DicomServerDTO
    {
        [DataMember]
        public Int32 DicomServerHash { get; set; }

        [DataMember]
        public String CallingAE { get; set; }

        [DataMember]
        public String CalledAE { get; set; }

        [DataMember]
        public String RemoteHost { get; set; }

        [DataMember]
        public int LocalPort { get; set; }

        /// <summary>
        /// Byte counters are held as long; GetDicomReceiverStatus casts the association's counters
        /// to this type.
        /// </summary>
        [DataMember]
        public long TotalBytesRead { get; set; }

        [DataMember]
        public long TotalBytesSent { get; set; }

        // Create-Constructor
        public DicomServerDTO() { }

        public override string ToString()
        {
            return string.Format("'{0} @ '{1} calling '{2}' on Port '{3}'", CallingAE, RemoteHost, CalledAE, LocalPort);
        }
    }

    #endregion
}
