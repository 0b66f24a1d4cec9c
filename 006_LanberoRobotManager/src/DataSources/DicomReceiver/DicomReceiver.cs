/*
 * Runs a DICOM storage endpoint that accepts associations on one or more ports, answers
 * verification requests and turns each stored instance into a SopInstance record handed to
 * OrderManager. StartListening registers one ServerAssociationParameters per port with the
 * DicomServer library and passes this object back as the handler for every new association. The
 * IDicomServerHandler callbacks then drive the work: association requests are accepted or
 * rejected, request messages are answered, and release, abort and network-error events go through
 * OnConnectionClosed. _ActiveConnections and the closed-association byte totals are shared across
 * these callbacks and feed the transmission statistics refreshed on each request message. Received
 * files are written to disk only inside the OrderManager.DispatchData callback, once an order has
 * been resolved for the data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using ClearCanvas.Dicom;
using ClearCanvas.Dicom.Network;
using log4net;
using Lanbero.RobotManager.Server;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Licensing;

namespace Lanbero.RobotManager.DataSources.DicomReceiver
{
	/// <summary>
	/// Listens and processes incoming DICOM connections.
	/// </summary>
	public class DicomReceiver : ModelBase, IDicomServerHandler
	{
		#region Properties

		private ClientManager ClientManager { get; set; }
		private OrderManager OrderManager { get; set; }

		/// <summary>
		/// Logger for all association, charset and processing messages of this receiver.
		/// </summary>
		private ILog Logger = LogManager.GetLogger(typeof(DicomReceiver));

		/// <summary>
		/// When non-empty, incoming datasets without a usable Specific Character Set are re-read
		/// under this character set before their metadata is extracted.
		/// </summary>
		private string _FallbackSpecificCharacterSet = null;
		/// <summary>
		/// Remembers the last patient logged for a charset fallback, so consecutive instances of
		/// the same patient produce only one debug line.
		/// </summary>
		private string _LastPatientWithCharsetModification = null;

		/// <summary>
		/// Associations currently open; added in OnConnectionEstablished and removed in
		/// OnConnectionClosed, always under a lock on the collection itself.
		/// </summary>
		private ObservableCollection<DicomServer> _ActiveConnections = new ObservableCollection<DicomServer>();
		/// <summary>
		/// One entry per listening port; any change raises PropertyChanged for IsListening through
		/// the handler attached in the constructor.
		/// </summary>
		private ObservableCollection<ServerAssociationParameters> _ListeningPorts = new ObservableCollection<ServerAssociationParameters>();
		private List<DicomPresContext> _AcceptedPresentationContexts = new List<DicomPresContext>();

		/// <summary>
		/// Filled once by the static constructor and used by the two-argument constructor.
		/// </summary>
		private static List<DicomPresContext> DefaultAcceptedPresentationContexts;
		private string _LocalAETitle = "AETitle";
		private TransmissionStatistics _Statistics = new TransmissionStatistics();

		/// <summary>
		/// Byte totals of associations that have already closed, so the statistics keep counting
		/// after a connection leaves _ActiveConnections.
		/// </summary>
		private ulong _IncomingBytesOfClosedAssocs;
		private ulong _OutgoingBytesOfClosedAssocs;

		#endregion

		#region Constructors

		/// <summary>
		/// Null or empty arguments throw, so a constructed receiver always has managers and at
		/// least one presentation context to offer.
		/// </summary>
		public DicomReceiver(ClientManager clientManager, OrderManager orderManager, List<DicomPresContext> acceptedPresentationContexts)
		 {
			if (clientManager == null) throw new ArgumentNullException("clientManager");
			this.ClientManager = clientManager;

			if (orderManager == null) throw new ArgumentNullException("orderManager");
			this.OrderManager = orderManager;

			if (acceptedPresentationContexts == null) throw new ArgumentNullException("acceptedPresentationContexts");
			if(acceptedPresentationContexts.Count == 0) throw new ArgumentNullException("acceptedPresentationContexts", "List of AcceptedPresentationContexts is empty.");
			_AcceptedPresentationContexts = acceptedPresentationContexts;

			// Wiring this here means Clear and Add in StopListening and StartListening both notify
			// binders that IsListening may have changed.
			_ListeningPorts.CollectionChanged += (sender, e) => { OnPropertyChanged("IsListening"); };
		}

		/// <summary>
		/// Uses the default list built by the static constructor, which holds one presentation
		/// context per SOP class listed there.
		/// </summary>
		public DicomReceiver(ClientManager clientManager, OrderManager orderManager)
			: this(clientManager, orderManager, DefaultAcceptedPresentationContexts)
		{
			
		}
		
		static DicomReceiver()
		{
			// SOP classes offered by default: Verification for C-ECHO plus the storage classes
			// this receiver accepts.
			var sopClasses = new List<SopClass>()
								 {
									 SopClass.VerificationSopClass,
									 SopClass.MrImageStorage,
									 SopClass.CtImageStorage,
									 SopClass.SecondaryCaptureImageStorage,
									 SopClass.UltrasoundImageStorage,
									 SopClass.UltrasoundImageStorageRetired,
									 SopClass.UltrasoundMultiFrameImageStorage,
									 SopClass.UltrasoundMultiFrameImageStorageRetired,
									 SopClass.NuclearMedicineImageStorage,
									 SopClass.DigitalIntraOralXRayImageStorageForPresentation,
									 SopClass.DigitalIntraOralXRayImageStorageForProcessing,
									 SopClass.DigitalMammographyXRayImageStorageForPresentation,
									 SopClass.DigitalMammographyXRayImageStorageForProcessing,
									 SopClass.DigitalXRayImageStorageForPresentation,
									 SopClass.DigitalXRayImageStorageForProcessing,
									 SopClass.ComputedRadiographyImageStorage,
									 SopClass.GrayscaleSoftcopyPresentationStateStorageSopClass,
									 SopClass.KeyObjectSelectionDocumentStorage,
									 SopClass.OphthalmicPhotography16BitImageStorage,
									 SopClass.OphthalmicPhotography8BitImageStorage,
									 SopClass.VideoEndoscopicImageStorage,
									 SopClass.VideoMicroscopicImageStorage,
									 SopClass.VideoPhotographicImageStorage,
									 SopClass.VlEndoscopicImageStorage,
									 SopClass.VlMicroscopicImageStorage,
									 SopClass.VlPhotographicImageStorage,
									 SopClass.VlSlideCoordinatesMicroscopicImageStorage,
									 SopClass.XRayAngiographicBiPlaneImageStorageRetired,
									 SopClass.XRayAngiographicImageStorage,
									 SopClass.XRayRadiofluoroscopicImageStorage,
									 SopClass.XRayRadiationDoseSrStorage,
									 SopClass.ChestCadSrStorage,
									 SopClass.XRay3dAngiographicImageStorage,
									 SopClass.XRay3dCraniofacialImageStorage,
									 SopClass.EncapsulatedCdaStorage,
									 SopClass.OphthalmicTomographyImageStorage
								 };
			var acceptedPresentationContexts = new List<DicomPresContext>();
			// Context ids start at 0 and step by 2. Only the abstract syntax and transfer syntaxes
			// are copied into the listening parameters, where AddPresentationContext assigns its
			// own ids.
			byte portId = 0x00;

			foreach (var sopClass in sopClasses)
			{
				var pres = new DicomPresContext(portId, sopClass);
				pres.AddTransfer(TransferSyntax.ImplicitVrLittleEndian);
				pres.AddTransfer(TransferSyntax.ExplicitVrLittleEndian);
				pres.AddTransfer(TransferSyntax.ExplicitVrLittleEndian);
				acceptedPresentationContexts.Add(pres);
				portId += 2;
			}
			DefaultAcceptedPresentationContexts = acceptedPresentationContexts;
		}

		#endregion
		
		#region public Members

		/// <summary>
		/// Listens with the presentation contexts given to the constructor.
		/// </summary>
		public void StartListening(string AETitle, IEnumerable<Int32> ports)
		{
			StartListening(AETitle, ports, _AcceptedPresentationContexts);
		}

		public void StartListening(string AETitle, IEnumerable<Int32> ports, IList<DicomPresContext> presentationContexts)
		{
			if (presentationContexts == null) throw new ArgumentNullException("presentationContexts");
			if (ports == null) throw new ArgumentNullException("ports");
			// Listening can be started only once; call StopListening before starting again with
			// other ports or an other AE title.
			if (IsListening) throw new InvalidOperationException("Server is already listening.");

			// _ListeningPorts is empty here because of the IsListening check, so the Any test only
			// stops the same port from being registered twice when it appears more than once in
			// ports.
			lock (_ListeningPorts)
			{
				ServerAssociationParameters parameters;

				foreach (int port in ports)
				{
					if (!_ListeningPorts.Any(i => i.LocalEndPoint.Port == port))
					{
						// Binds to all local addresses on the given port under the supplied AE
						// title.
						parameters = new ServerAssociationParameters(AETitle, new IPEndPoint(IPAddress.Any, port));
						foreach (DicomPresContext context in presentationContexts)
						{
							byte presId = parameters.AddPresentationContext(context.AbstractSyntax);
							foreach (TransferSyntax syntax in context.GetTransfers())
							{
								parameters.AddTransferSyntax(presId, syntax);
							}
						}

						_ListeningPorts.Add(parameters);
						// The factory records the new association and returns this receiver as its
						// handler, so every association on every port reports to the same
						// IDicomServerHandler methods.
						DicomServer.StartListening(parameters, (server, associationParameters) =>
						{
							OnConnectionEstablished(server, associationParameters);
							return this;
						});
					}
				}
			}

			// Set after all ports are registered; PropertyChanged fires only if the title differs
			// from the previous one.
			LocalAETitle = AETitle;
		}

		/// <summary>
		/// Stops each registered port and then empties the list, which sets IsListening to false.
		/// Associations that are already open are not touched here.
		/// </summary>
		public void StopListening()
		{
			foreach (ServerAssociationParameters listeningPort in ListeningPorts)
			{
				DicomServer.StopListening(listeningPort);
			}
			_ListeningPorts.Clear();
		}
		/// <summary>
		/// Called from the association factory in StartListening; a null server is ignored.
		/// </summary>
		protected virtual void OnConnectionEstablished(DicomServer server, ServerAssociationParameters associationParameters)
		{
			if (server != null)
			{
				lock (_ActiveConnections)
				{
					_ActiveConnections.Add(server);
				}
			}
		}

		/// <summary>
		/// Removes an <see cref="DicomServer"/> from the list of open <see cref="ActiveConnections">connections</see>.
		/// </summary>
		/// <param name="server">The connection.</param>
		/// <param name="associationParameters"><see cref="ServerAssociationParameters"/> of the connection.</param>
		/// <param name="source"><see cref="DicomAbortSource"/> of the connection.</param>
		/// <param name="reason"><see cref="DicomAbortReason"/> of the connection.</param>
		/// <param name="e"><see cref="Exception"/> occurred within the connection.</param>
		protected virtual void OnConnectionClosed(DicomServer server, ServerAssociationParameters associationParameters, DicomAbortSource source, DicomAbortReason reason, Exception e)
		{
			lock (_ActiveConnections)
			{
				_ActiveConnections.Remove(server);
			}
			// Folds the closing association's counters into the running totals before its entry is
			// gone, so the next statistics refresh still includes these bytes.
			_IncomingBytesOfClosedAssocs += associationParameters.TotalBytesRead;
			_OutgoingBytesOfClosedAssocs += associationParameters.TotalBytesSent;
		}
		
		/// <summary>
		/// Processes DICOM Store Requests
		/// </summary>
		/// <remarks>
		/// Will throw an Exception in case of any kind of error.
		/// </remarks>
		/// <param name="message">The DicomMessage received.</param>
		private void ProcessStoreRequest(DicomServer server, ServerAssociationParameters association, DicomMessage message)
		{
			// Calling AE is looked up or created, and the local port selects the medium type; a
			// port without a defined service makes the whole store fail.
			AETitle AETitle = ClientManager.GetOrCreateAETitle(association.CallingAE);
			MediumType mediumType = ClientManager.ResolvePort(association.LocalEndPoint.Port);
			if(mediumType == null) throw new Exception(String.Format("No Service is defined for Port '{0}'", association.LocalEndPoint.Port));
			
			DicomAttributeCollection StoreAttributes;
			DicomAttribute specificCharacherSetAttribute = message.DataSet.GetAttribute(DicomTags.SpecificCharacterSet);
			// The fallback applies only when a fallback set is configured and the dataset's own
			// Specific Character Set is absent, null or empty.
			bool useFallbackSpecificCharacterSet = !String.IsNullOrEmpty(FallbackSpecificCharacterSet);

			if (useFallbackSpecificCharacterSet && (!message.DataSet.Contains(DicomTags.SpecificCharacterSet) || specificCharacherSetAttribute.IsNull || specificCharacherSetAttribute.IsEmpty))
			{
				string currentPatient = string.Format("'{0}' / '{1}'",
					message.DataSet[DicomTags.PatientsName].GetString(0, null),
					message.DataSet[DicomTags.PatientId].GetString(0, null)
				);
				// Example: ten instances of patient A in a row log once; A, B, A logs three times.
				if (currentPatient != _LastPatientWithCharsetModification)
				{
					_LastPatientWithCharsetModification = currentPatient;
					Logger.DebugFormat("Data of Patient {0} - Specific Charset Info (0008,0005) is missing - using Fallback '{1}'", currentPatient, FallbackSpecificCharacterSet);
				}

				DicomAttribute pixelData = null;
				try
				{
					// Temporarily remove the pixel data
					pixelData = message.DataSet.GetAttribute(DicomTags.PixelData);
					message.DataSet[DicomTags.PixelData] = null;

					MemoryStream ms = new MemoryStream();
					DicomFile df = new DicomFile(message, "");
					df.Save(ms, DicomWriteOptions.Default);
					DicomFile retDf = new DicomFile();
					// The fallback set is placed on the empty dataset before the saved copy is
					// loaded into it, so StoreAttributes comes from a reloaded copy rather than
					// from message.
					retDf.DataSet.SpecificCharacterSet = this.FallbackSpecificCharacterSet;
					retDf.Load(ms);
					StoreAttributes = retDf.DataSet;

					// Restore the pixel data
					if (pixelData != null)
					{
						message.DataSet[DicomTags.PixelData] = pixelData;
					}

				}
				catch (Exception e)
				{
					// On failure the original dataset is used instead, so a bad fallback only
					// costs the charset change and never the store itself.
					Logger.ErrorFormat("Failed to apply Fallback Specific Charset: {0}", e.Message);
					// The instance is stored from the message, so its pixel data goes back too.
					if (pixelData != null)
					{
						message.DataSet[DicomTags.PixelData] = pixelData;
					}
					StoreAttributes = message.DataSet;
				}
			}
			else StoreAttributes = message.DataSet;
		
			 
			// Holds the parsed Instance Number; InstanceNumber stays null when the attribute
			// cannot be read as an integer.
			int instanceNr = 0;
			// Built from StoreAttributes only; file path, size and temp location are filled in
			// later by the dispatch callback once the target order is known.
			SopInstance sopInstance = new SopInstance()
			                          	{
											  PatientName = StoreAttributes[DicomTags.PatientsName].GetString(0, null),
											  PatientId = StoreAttributes[DicomTags.PatientId].GetString(0, null),
											  PatientsBirthdate = StoreAttributes[DicomTags.PatientsBirthDate].GetDateTime(0),

											  ReceivedOn = DateTime.Now,
											  StudyDescription = StoreAttributes[DicomTags.StudyDescription].GetString(0, null),
											  StudyInstanceUid = StoreAttributes[DicomTags.StudyInstanceUid].GetString(0, null),
											  StudyDate = StoreAttributes[DicomTags.StudyDate].GetDateTime(0),
											  SeriesDescription = StoreAttributes[DicomTags.SeriesDescription].GetString(0, null),
											  SeriesInstanceUid = StoreAttributes[DicomTags.SeriesInstanceUid].GetString(0, null),
											  SeriesDate = StoreAttributes[DicomTags.SeriesDate].GetDateTime(0),
											  SopInstanceUid = StoreAttributes[DicomTags.SopInstanceUid].GetString(0, null),
											  InstanceNumber = StoreAttributes[DicomTags.InstanceNumber].TryGetInt32(0, out instanceNr) ? (int?)instanceNr : null,
											  Modality = StoreAttributes[DicomTags.Modality].GetString(0, null),

											  ThumbnailPath = string.Empty,
											  FilePath = string.Empty,

											  IsArchiveData = mediumType.IsBackupMedium,
											  SizeOnDisk = 0
			                          	};

			String referringPhysiciansName = StoreAttributes[DicomTags.ReferringPhysiciansName].GetString(0, String.Empty);
			
			// OrderManager decides which order receives the instance and calls back with it. Any
			// exception thrown here or in the callback leaves this method and becomes a
			// ProcessingFailure response in OnReceiveRequestMessage.
			OrderManager.DispatchData(AETitle, referringPhysiciansName, mediumType, sopInstance, 
				order =>
				{
					if (order == null) throw new Exception("OrderManager.DispatchData-Callback order parameter is not assigned.");

					// The file is written from message, which always still holds the pixel data,
					// into the order's received-data directory.
					string currentTempStorageLocation = LocalFileStorage.Store(message, order.ReceivedDataDirectory);
					sopInstance.SetTempStorageLocation(currentTempStorageLocation);

					var receivedDataDirectory = order.ReceivedDataDirectory;
					// Stores the path relative to the order directory. Example: a stored file at
					// "orders\7\img.dcm" with directory "orders\7" gives "img.dcm" after the
					// leading backslash is trimmed.
					sopInstance.FilePath = currentTempStorageLocation.Replace(receivedDataDirectory, string.Empty).TrimStart(new char[] { '\\' });
					System.IO.FileInfo fileInfo = new System.IO.FileInfo(currentTempStorageLocation);
					if (fileInfo != null)
					{
						// Both sizes are the written file length.
						sopInstance.SizeOnDisk = fileInfo.Length;
						sopInstance.UncompressedSize = fileInfo.Length;
					}
					else
					{
						sopInstance.SizeOnDisk = null;
						sopInstance.UncompressedSize = null;
					}
				});
		}

		#endregion

		#region public Properties

		public bool IsListening
		{
			// True as soon as any port is registered; each call builds a new read-only wrapper
			// over _ListeningPorts.
			get { return ListeningPorts.Count > 0; }
		}

		/// <summary>
		/// When set, new associations get a transient reject and request messages on open
		/// associations cause an abort.
		/// </summary>
		public bool RejectAllIncomingData { get; set; }

		public ReadOnlyObservableCollection<ServerAssociationParameters> ListeningPorts
		{
			get { return new ReadOnlyObservableCollection<ServerAssociationParameters>(_ListeningPorts); }
		}

		public TransmissionStatistics Statistics
		{
			get { return _Statistics; }
		}
		
		/// <summary>
		/// Returns a read-only view over _ActiveConnections, not a copy; the lock is held only
		/// while the view is created.
		/// </summary>
		public ReadOnlyCollection<DicomServer> ActiveConnections
		{
			get
			{
				lock (_ActiveConnections)
				{
					return new ReadOnlyCollection<DicomServer>(_ActiveConnections);
				}
			}
		}
		

		/// <summary>
		/// AETitle the receiver is listening on.
		/// </summary>
		public string LocalAETitle
		{
			get { return _LocalAETitle; }
			private set
			{
				if (value != _LocalAETitle)
				{
					_LocalAETitle = value;
					OnPropertyChanged("LocalAETitle");
				}
			}
		}

		/// <summary>
		/// Setting null or empty turns the charset fallback off in ProcessStoreRequest.
		/// </summary>
		public string FallbackSpecificCharacterSet
		{
			get
			{
				return _FallbackSpecificCharacterSet;
			}
			set
			{
				if (value != _FallbackSpecificCharacterSet)
				{
					_FallbackSpecificCharacterSet = value;
					OnPropertyChanged("FallbackSpecificCharacterSet");
				}
			}
		}
		#endregion

		#region IDicomServerHandler implementation

		void IDicomServerHandler.OnDimseTimeout(DicomServer server, ServerAssociationParameters association)
		{
			// Label pushed onto the log4net "Association" context so log lines written inside the
			// using block carry the connection.
			string connectionName = string.Format("From:{0}@{1} TO:{2}@{3}", association.CallingAE, association.RemoteEndPoint, association.CalledAE, association.LocalEndPoint);

			using (log4net.ThreadContext.Stacks["Association"].Push(connectionName))
			{
			}
		}

		void IDicomServerHandler.OnNetworkError(DicomServer server, ServerAssociationParameters association, Exception e)
		{
			string connectionName = string.Format("From:{0}@{1} TO:{2}@{3}", association.CallingAE, association.RemoteEndPoint, association.CalledAE, association.LocalEndPoint);

			using (log4net.ThreadContext.Stacks["Association"].Push(connectionName))
			{

				// Network errors end the association with unknown source and unspecified reason,
				// then follow the same cleanup as a release.
				OnConnectionClosed(server, association, DicomAbortSource.Unknown, DicomAbortReason.NotSpecified, e);
			}
		}

		void IDicomServerHandler.OnReceiveAbort(DicomServer server, ServerAssociationParameters association, DicomAbortSource source, DicomAbortReason reason)
		{
			string connectionName = string.Format("From:{0}@{1} TO:{2}@{3}", association.CallingAE, association.RemoteEndPoint, association.CalledAE, association.LocalEndPoint);

			using (log4net.ThreadContext.Stacks["Association"].Push(connectionName))
			{

				// A peer abort removes the connection and adds its byte counts to the closed
				// totals.
				OnConnectionClosed(server, association, source, reason, null);
			}
		}

		void IDicomServerHandler.OnReceiveAssociateRequest(DicomServer server, ServerAssociationParameters association)
		{
			if(RejectAllIncomingData)
			{
				// Rejected as transient before any logging context is pushed, so the caller may
				// retry once incoming data is allowed again.
				server.SendAssociateReject(DicomRejectResult.Transient,
					                       DicomRejectSource.ServiceProviderACSE,
					                       DicomRejectReason.LocalLimitExceeded);
				return;
			}

			
			string connectionName = string.Format("From:{0}@{1} TO:{2}@{3}", association.CallingAE, association.RemoteEndPoint, association.CalledAE, association.LocalEndPoint);

			using (log4net.ThreadContext.Stacks["Association"].Push(connectionName))
			{
				// Associations on the backup-medium port are accepted only when the license allows
				// backup medium support; otherwise they get a permanent reject.
				if(association.LocalEndPoint.Port == ClientManager.BackupMediumPort)
				{
					if(!RobotManagerServer.License.CheckBackupMediumSupportLicensed())
					{
						Logger.WarnFormat("Incoming Association Request from {0}@{1} calling '{2}' on backup medium port {3} rejected. Backup medium support is not licensed.",
							association.CallingAE, association.RemoteEndPoint.Address, association.CalledAE, association.LocalEndPoint.Port
						);
						server.SendAssociateReject(DicomRejectResult.Permanent,
												   DicomRejectSource.ServiceProviderPresentation,
												   DicomRejectReason.NoReasonGiven);
						return;
					}
				}

				Logger.DebugFormat("Incoming Association Request from {0}@{1} calling '{2}' on Port {3} accepted", 
					association.CallingAE, association.RemoteEndPoint.Address, association.CalledAE, association.LocalEndPoint.Port
				);
				// Every other association is accepted with the negotiated parameters, whatever its
				// calling AE.
				server.SendAssociateAccept(association);
			}
		}

		void IDicomServerHandler.OnReceiveReleaseRequest(DicomServer server, ServerAssociationParameters association)
		{
			string connectionName = string.Format("From:{0}@{1} TO:{2}@{3}", association.CallingAE, association.RemoteEndPoint, association.CalledAE, association.LocalEndPoint);
			using (log4net.ThreadContext.Stacks["Association"].Push(connectionName))
			{
				Logger.DebugFormat("Received association release request from '{0}'.", association.CallingAE);
				// A release is treated like a closed connection so its bytes move into the closed
				// totals.
				OnConnectionClosed(server, association, DicomAbortSource.Unknown, DicomAbortReason.NotSpecified, null);
			}
		}

		void IDicomServerHandler.OnReceiveRequestMessage(DicomServer server, ServerAssociationParameters association, byte presentationID, DicomMessage message)
		{
			try
			{
				if (RejectAllIncomingData)
				{
					// Aborts the whole association rather than failing only this message.
					server.SendAssociateAbort(DicomAbortSource.ServiceProvider,
											  DicomAbortReason.NotSpecified);
					return;
				}

				string connectionName = "From:unkonwn@unknown TO:unknown@unknown";
				if (association != null)
				{
					connectionName = string.Format("From:{0}@{1} TO:{2}@{3}", association.CallingAE, association.RemoteEndPoint, association.CalledAE, association.LocalEndPoint);
				}

				using (log4net.ThreadContext.Stacks["Association"].Push(connectionName))
				{
					try
					{
						// Statistics are recomputed on every request: closed totals plus each open
						// association's counters. Example: 1000 bytes read by closed associations
						// and 200 and 300 bytes by two open ones give IncomingBytes 1500.
						ulong incomingBytes = 0;
						foreach (DicomServer conn in ActiveConnections)
						{
							if (conn != null)
							{
								incomingBytes += conn.AssociationParams.TotalBytesRead;
							}
						}
						Statistics.IncomingBytes = _IncomingBytesOfClosedAssocs + incomingBytes;

						ulong outgoingBytes = 0;
						foreach (DicomServer conn in ActiveConnections)
						{
							if (conn != null)
							{
								outgoingBytes += conn.AssociationParams.TotalBytesSent;
							}
						}
						Statistics.OutgoingBytes = _OutgoingBytesOfClosedAssocs + outgoingBytes;
					}
					catch (Exception ex)
					{
						// Statistics failures are logged and never stop the message from being
						// answered.
						Logger.Error("Failed to update server statistics.", ex);
					}

					if (message.CommandField == DicomCommandField.CEchoRequest)
					{
						// C-ECHO is answered with Success and nothing else is done.
						server.SendCEchoResponse(presentationID, message.MessageId, DicomStatuses.Success);
						return;
					}

					if (message.CommandField == DicomCommandField.CStoreRequest)
					{
						DicomUid uid;
						// A C-STORE without a readable SOP Instance UID cannot be answered with a
						// store response, so the association is aborted instead.
						bool b = (message.DataSet[DicomTags.SopInstanceUid].TryGetUid(0, out uid));
						
						if (!b)
						{
							server.SendAssociateAbort(DicomAbortSource.ServiceProvider, DicomAbortReason.NotSpecified);
							return;
						}

						try
						{
							// Success is sent only after ProcessStoreRequest returns; any
							// exception from it, dispatch or file storage included, becomes
							// ProcessingFailure for this instance while the association stays
							// open.
							ProcessStoreRequest(server, association, message);
							server.SendCStoreResponse(presentationID, message.MessageId, uid.UID, DicomStatuses.Success);
						}
						catch(Exception e)
						{
							Logger.Error("Failed to process incoming data.", e);
							server.SendCStoreResponse(presentationID, message.MessageId, uid.UID, DicomStatuses.ProcessingFailure);
						}
						return;
					}


					// Any other command is answered with a C-STORE response carrying
					// SOPClassNotSupported.
					Logger.WarnFormat("Requested SOPClass '{0}' is not supported.", message.SopClass);
					server.SendCStoreResponse(presentationID, message.MessageId,
											  message.RequestedSopInstanceUid, DicomStatuses.SOPClassNotSupported);
				}
			}
			catch (Exception ex)
			{
				// Last-resort handler for errors outside the store path, such as a failure while
				// building the logging context or sending a response.
				Logger.ErrorFormat("Failed to Receive RequestMessage - {0}", ex);
				server.SendCStoreResponse(presentationID, message.MessageId,
										  message.RequestedSopInstanceUid, DicomStatuses.ProcessingFailure);
			}
		}

		void IDicomServerHandler.OnReceiveResponseMessage(DicomServer server, ServerAssociationParameters association, byte presentationID, DicomMessage message)
		{
			string connectionName = string.Format("From:{0}@{1} TO:{2}@{3}", association.CallingAE, association.RemoteEndPoint, association.CalledAE, association.LocalEndPoint);

			using (log4net.ThreadContext.Stacks["Association"].Push(connectionName))
			{
				// This endpoint only serves requests, so a response message from the peer aborts
				// the association as an unrecognized PDU.
				Logger.WarnFormat("Unexpectedly received response message on server.");
				server.SendAssociateAbort(DicomAbortSource.ServiceUser, DicomAbortReason.UnrecognizedPDU);
			}
		}
		#endregion
	}
}
