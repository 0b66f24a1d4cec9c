/*
 * Routes one incoming SOP instance to an order chosen by its medium type (backup, patient or
 * collection). For each type it resolves the owning client, reuses the active order or creates
 * one, calls the caller's callback with that order, and then attaches or stores the instance. The
 * create methods take the order settings either from the AE title or from the client as a
 * fallback. They also write a readable DetailInfos text and register the order through AddOrder.
 * The database work in each method runs under Database.SyncRoot. The monitor is re-entrant, so the
 * nested locks taken by the helpers on the same thread do not block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;

using log4net;

using Lanbero.RobotDevice;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Licensing;

using ClearCanvas.Dicom;

namespace Lanbero.RobotManager.Server {
	public partial class OrderManager {
		/// <summary>
		/// log4net logger for OrderManager. The create methods push an "Order:&lt;Identifier&gt;"
		/// entry onto its thread context stack, so messages written inside those blocks carry the
		/// order.
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(OrderManager));

		/// <summary>
		/// Returns the order that now owns the instance. AfterOrderResolved runs with that order
		/// while the database lock is still held, before the instance is attached. It must not wait
		/// on another thread that needs the same lock. Medium types matching no branch raise
		/// NotSupportedException.
		/// </summary>
		public Order DispatchData(AETitle aeTitle, string referringPhysician, MediumType mediumType, SopInstance sopInstance, Action<Order> AfterOrderResolved) {
			if (aeTitle == null)
				throw new ArgumentNullException("aeTitle", "AETitle must be defined.");
			if (mediumType == null)
				throw new ArgumentNullException("mediumType", "MediumType must be defined.");
			if (sopInstance == null)
				throw new ArgumentNullException("sopInstance", "SopInstance must be defined.");
			// A non-null EntityKey means the context already tracks or has stored this instance.
			// Only freshly built instances are accepted, so one instance cannot be stored twice
			// through this path.
			if (sopInstance.EntityKey != null) // Ensure we don't resend an sop data...
				throw new InvalidOperationException("SopInstance must be a new created Instance");
			Order order;
			// The checks run in a fixed order: backup flag, then patient flag, then identity with
			// the collection type. A type flagged as both backup and patient is therefore handled
			// as backup.
			if (mediumType.IsBackupMedium) { // Backup medium
				Order backupOrder = null;
				lock (this.Database.SyncRoot) {
					Client client = null;
					// With the multi-client license, the AE title's client wins and the referring
					// physician is the fallback. Without it, every backup goes to the first super
					// client.
					if (RobotManagerServer.License.CheckMultiClientSupportLicensed()) {
						client = aeTitle.Client;
						ClientSource clientSource = ClientSource.AssignedToAETitle;
						if (client == null) {
							client = this.ClientManager.ResolveClientByRefPhysician(referringPhysician, out clientSource);
						}
					}
					else {
						// If no client is marked IsSuperClient, client stays null here, and
						// CreateNewBackupMediumOrder throws ArgumentNullException whenever no
						// active order is found.
						client = this.ClientManager.Clients
							.Where(c => c.IsSuperClient)
							.FirstOrDefault();
					}
					// Get current backup order for this client
					backupOrder = GetActiveBackupMediumOrder(client);

					// Create new backup order if no active order could be found for client
					if (backupOrder == null) {
						// A new backup order starts with a 30-second timeout. The check below
						// raises it to the AE title's series timeout.
						backupOrder = CreateNewBackupMediumOrder(client);
					}
					if (AfterOrderResolved != null) {
						AfterOrderResolved(backupOrder);
					}

					// Re-entering SyncRoot on the same thread succeeds immediately, so this block
					// just continues inside the outer lock.
					lock (this.Database.SyncRoot) {
						// Check and increase timeout of current backup order
						if (aeTitle.BackupMediumSeriesTimeoutSecs > backupOrder.TimeoutInSecs) { // Check if timeout is ok
							backupOrder.TimeoutInSecs = aeTitle.BackupMediumSeriesTimeoutSecs; // Use bigger timeout
						}
						// Each received instance restamps both times, so an order keeps looking
						// active while data keeps arriving.
						backupOrder.LastDataReceivedAt = DateTime.Now;
						backupOrder.LastModifiedDate = DateTime.Now;

						// Add sop instance to the database
						sopInstance.Client = client;
						// Backup instances are saved with only their client and the archive flag.
						// They are not added to the order's SopInstances collection here; they are
						// tracked through CachedBackupSops instead.
						sopInstance.IsArchiveData = true;
						this.Database.AddToSopInstances(sopInstance);
						this.Database.SaveChanges();

						// The cache is filled only after SaveChanges returns. If saving throws,
						// the instance never enters the cache.
						CachedBackupSops.Add(sopInstance);
					}
					order = backupOrder;
				} // End backup
			}
			else if (mediumType.IsPatientMedium) { // Patient medium
				Order patientOrder = null;
				// Waits at most 5000 ms for the database lock. On timeout nothing is changed and a
				// plain Exception is thrown. The finally below releases the lock only on the path
				// where it was acquired.
				if (Monitor.TryEnter(this.Database.SyncRoot, 5000)) {
					try {
						// Ermittle den Client
						Client client = null;
						ClientSource clientSource;

						if (RobotManagerServer.License.CheckMultiClientSupportLicensed()) {
							client = aeTitle.Client;
							clientSource = ClientSource.AssignedToAETitle;
							if (client == null) {
								client = this.ClientManager.ResolveClientByRefPhysician(referringPhysician, out clientSource);
							}
						}
						else {
							client = this.ClientManager.Clients.Where(c => c.IsSuperClient).FirstOrDefault();
							// Without the license the source is reported as DefaultClient, which
							// selects the matching explanation line in DetailInfos.
							clientSource = ClientSource.DefaultClient;
						}

						// An order is reused only when it matches the client, patient name and
						// patient id together. A different id for the same name yields a separate
						// order.
						patientOrder = GetActivePatientMediumOrder(client, sopInstance.PatientName, sopInstance.PatientId);
						// Create new patient order if existing patient could not be found or previous order is closed
						if (patientOrder == null) {
							patientOrder = CreateNewPatientMediumOrder(client, clientSource, aeTitle, sopInstance.PatientName, sopInstance.PatientId);
						}

						// A duplicate SopInstanceUid is only logged. The callback is skipped and
						// nothing is added, but the existing order is still returned to the
						// caller.
						if (patientOrder.SopInstances.Any(sop => sop.SopInstanceUid == sopInstance.SopInstanceUid))
							Logger.WarnFormat("SopInstance already contained in Order. Patient: {0}  Study: {1}  SopInstanceUid: {2}", sopInstance.PatientName, sopInstance.StudyDescription, sopInstance.SopInstanceUid);
						else {
							if (AfterOrderResolved != null) {
								AfterOrderResolved(patientOrder);
							}
							AddSopInstanceToOrder(patientOrder, sopInstance);
						}
						order = patientOrder;
					}
					finally {
						Monitor.Exit(this.Database.SyncRoot);
					}
				}
				else {
					throw new Exception("Failed to Dispatch Data - failed to acquire exclusive database access.");
				}
			} // End patient
			else if (mediumType == this.ClientManager.CollectionMediumType) { // Collection medium
				Order collectionMediumOrder = null;
				lock (this.Database.SyncRoot) {
					ClientSource clientSource = ClientSource.AssignedToAETitle;

					// Ermittle den Client des AE Titles
					Client client = aeTitle.Client;
					
					// An AE title without a client falls back to the referring-physician resolver,
					// which also sets clientSource for the DetailInfos text.
					if (client == null) {
						// Get the client by referring physician
						client = this.ClientManager.ResolveClientByRefPhysician(referringPhysician, out clientSource);
					}

					// Get current collection medium order
					collectionMediumOrder = GetActiveCollectionMediumOrder(client);

					// Create new collection medium if no active order is available
					if (collectionMediumOrder == null) {
						collectionMediumOrder = CreateNewCollectionMediumOrder(client, aeTitle, clientSource);
					}

					if (AfterOrderResolved != null) {
						AfterOrderResolved(collectionMediumOrder);
					}

					AddSopInstanceToOrder(collectionMediumOrder, sopInstance);
					order = collectionMediumOrder;
				} // End collection medium
			}
			else {
				// Also reached when the medium type has no flags set and differs from the
				// collection type.
				throw new NotSupportedException(string.Format("MediumType '{0}' is not supported.",
					mediumType.Name));
			}
			return order;
		}

		/// <summary>
		/// Builds, describes and registers a new in-progress patient order. Both arguments are
		/// checked first. Any exception before AddOrder leaves the new Order unregistered.
		/// </summary>
		private Order CreateNewPatientMediumOrder(Client client, ClientSource clientSource, AETitle aeTitle, string patientName, string patientId) {
			if (client == null)
				throw new ArgumentNullException("client");
			if (aeTitle == null)
				throw new ArgumentNullException("aeTitle");

			Order patientMediumOrder = new Order();

			// The using block pops the context entry again when it ends, including when an
			// exception is thrown.
			using (log4net.ThreadContext.Stacks["Order"].Push(string.Format("Order:{0}", patientMediumOrder.Identifier))) {
				Logger.InfoFormat("Creating Patient medium for Patient '{0}'", patientName.Format());
				lock (this.Database.SyncRoot) {
					// Have new AE Titles been added?
					this.ClientManager.ReloadAETitles();

					patientMediumOrder.Client = client;
					patientMediumOrder.AETile = aeTitle.AETitleText;
					patientMediumOrder.Operation = Operation.CollectingData;
					patientMediumOrder.PatientName = string.Empty;
					patientMediumOrder.PatientId = patientId;
					patientMediumOrder.Operation = Operation.CollectingData;
					patientMediumOrder.State = OrderState.InProgress;
					patientMediumOrder.MediumType = this.ClientManager.PatientMediumType;

					StringBuilder detailInfos = new StringBuilder();
					detailInfos.AppendFormat("Data received from '{0}' was assigned to client '{1}'.\r\n", aeTitle.AETitleText, client.Name);
					// Adds one line describing how the client was found. A ClientSource value
					// outside these three cases adds nothing.
					switch (clientSource) {
						case ClientSource.AssignedToAETitle:
							detailInfos.AppendLine("Client is assigned to Application Entity Title.");
							break;
						case ClientSource.ReferringPhysician:
							detailInfos.AppendLine("Client was found by referring physician tag.");
							break;
						case ClientSource.DefaultClient:
							detailInfos.AppendLine("Client is not assigned to AE and could not be found by ref. physician tag. Default client was assigned.");
							break;
					}
					detailInfos.AppendLine();

					// The branch depends on whether the AE title has its own client, not on
					// clientSource. An unlicensed dispatch from an AE with a client therefore
					// still uses that AE's parameters.
					if (aeTitle.Client != null) { // Parameters of ae title
						Logger.DebugFormat("Using parameters defined for AETitle '{0}'.", aeTitle.AETitleText);
						Logger.DebugFormat("Timeout:'{0}' seconds'", aeTitle.PatientMediumTimeoutSecs);
						detailInfos.AppendLine("Parameters defined for AE:");
						detailInfos.AppendFormat("Timeout:'{0}' seconds'\r\n", aeTitle.PatientMediumTimeoutSecs);

						// Both AE-level cover settings are required in this branch. A missing one
						// throws before AddOrder, so no order is stored.
						if (aeTitle.PatientMediumCover == null)
							throw new ArgumentNullException("aeTitle.PatientMediumCover");
						if (aeTitle.PatientMediumPasswordPrintoutLabel == null)
							throw new ArgumentNullException("aeTitle.PatientMediumPasswordPrintoutLabel");

						patientMediumOrder.TimeoutInSecs = aeTitle.PatientMediumTimeoutSecs;
						patientMediumOrder.MediaSizeType = aeTitle.PatientMediumSizeType;
						patientMediumOrder.PriorityOrd = aeTitle.PatientMediumPriority;
						patientMediumOrder.CoverFormat = aeTitle.PatientMediumCover;
						patientMediumOrder.PasswordPrintoutLabel = aeTitle.PatientMediumPasswordPrintoutLabel;
						patientMediumOrder.UseLargerMedium = aeTitle.PatientMediumUseLarger;
						patientMediumOrder.IsEncrypted = aeTitle.IsPatientMediumEncrypted;
						patientMediumOrder.DoVerify = aeTitle.DoPatientMediumVerify;
					}
					else { // Fallback to global parameters of client for patient medium
						// In the fallback branch the timeout still comes from the AE title. Only
						// the media, priority, cover, encryption and verify options come from the
						// client.
						Logger.DebugFormat("Timeout defined for AETitle '{0}' is {1} seconds.", aeTitle.AETitleText, aeTitle.PatientMediumTimeoutSecs);
						detailInfos.AppendLine("Parameters defined for AE:");
						detailInfos.AppendFormat("Timeout is '{0}' seconds'\r\n", aeTitle.PatientMediumTimeoutSecs);
						patientMediumOrder.TimeoutInSecs = aeTitle.PatientMediumTimeoutSecs;

						Logger.DebugFormat("Using fallback parameters defined for client '{0}'.", client.Name);
						detailInfos.AppendLine("");
						detailInfos.AppendLine("Using fallback parameters defined for client:");
						patientMediumOrder.MediaSizeType = client.MediumSizeType;
						patientMediumOrder.UseLargerMedium = client.UseLargerMedium;
						patientMediumOrder.PriorityOrd = client.MediumPriority;
						patientMediumOrder.CoverFormat = client.MediumCover;
						patientMediumOrder.PasswordPrintoutLabel = client.MediumPasswordPrintoutLabel;
						patientMediumOrder.IsEncrypted = client.IsEncrypted;
						patientMediumOrder.DoVerify = client.DoVerify;
					}
					// These lines dereference MediaSizeType and CoverFormat. If either setting is
					// null, a NullReferenceException is thrown before the order is added.
					detailInfos.AppendFormat("Medium size is '{0}'\r\n", patientMediumOrder.MediaSizeType.Description);
					// PriorityOrd is stored as an int and cast to the Priority enum so its name is
					// shown.
					detailInfos.AppendFormat("Priority is '{0}'\r\n", (Priority)patientMediumOrder.PriorityOrd);
					detailInfos.AppendFormat("Label is '{0}' - '{1}' \r\n", patientMediumOrder.CoverFormat.Description, patientMediumOrder.CoverFormat.LabelFilePath);
					detailInfos.AppendFormat("Option UseLargerMedium is '{0}'\r\n", patientMediumOrder.UseLargerMedium ? "on" : "off");
					detailInfos.AppendFormat("Option IsEncrypted is '{0}'\r\n", patientMediumOrder.IsEncrypted ? "on" : "off");
					detailInfos.AppendFormat("Option DoVerify is '{0}'", patientMediumOrder.DoVerify ? "on" : "off");
					patientMediumOrder.DetailInfos = detailInfos.ToString();

					// The order is registered only after DetailInfos is complete, so a stored
					// order always carries its full description.
					this.AddOrder(patientMediumOrder);
				} // Lock
				// These debug lines run after the lock is released but still inside the order's
				// log context.
				Logger.DebugFormat("MediaSizeType: '{0}'", patientMediumOrder.MediaSizeType.Description);
				Logger.DebugFormat("Priority: '{0}'", (Priority)patientMediumOrder.PriorityOrd);
				Logger.DebugFormat("Label: '{0}' - '{1}'", patientMediumOrder.CoverFormat.Description, patientMediumOrder.CoverFormat.LabelFilePath);
				Logger.DebugFormat("Option UseLargerMediums: '{0}'", patientMediumOrder.UseLargerMedium);
				Logger.DebugFormat("IsEncrypted: '{0}'", patientMediumOrder.IsEncrypted);
				Logger.DebugFormat("DoVerify: '{0}'", patientMediumOrder.DoVerify);
			} // Logger.Context
			return patientMediumOrder;
		}

		/// <summary>
		/// Chooses the media size for a new backup order. The preferred size comes from the super
		/// client when the shared-medium setting is on, otherwise from the client. The selected
		/// device's loaded bins then decide what size is actually returned.
		/// </summary>
		private MediaSizeType GetBackupMediumSizeType(Client client) {
			var db = this.Database;
			lock (db.SyncRoot) {
				// Only the exact stored value "1" enables the shared setting. A missing key
				// defaults to "0".
				bool checkWholeDevice = db.GetValue("UseOneBackupMediumForAllClients", "0") == "1";
				MediaSizeType mediaSizeType = null;
				if (checkWholeDevice) {
					mediaSizeType = db.Clients.Include(c => c.BackupMediumSizeType).Where(c => c.IsSuperClient)
						.Select(c => c.BackupMediumSizeType).FirstOrDefault();
				}
				// Also covers the case where the shared setting is on but no super client, or no
				// super-client size, exists.
				if (mediaSizeType == null) {
					mediaSizeType = client.BackupMediumSizeType;
				}
				// Only the first device marked IsSelected is considered. Its bins and their loaded
				// size types are loaded eagerly because the loop reads them.
				Device device = db.Devices.Include("DeviceBins").Include("DeviceBins.LoadedMediaSizeType").Where(dev => dev.IsSelected).FirstOrDefault();
				if (device != null) {
					// Use a bin loaded with the needed media size, otherwise remember the bin with the biggest media
					DeviceBin selectedBin = null; // Init
					// Output bins and empty bins are skipped.
					foreach (DeviceBin bin in device.DeviceBins) {
						if (!bin.IsCurrentRoleOutput && bin.LoadedMediaSizeType != null) {
							// An input bin holding exactly the preferred size ends the search at
							// once.
							if (bin.LoadedMediaSizeType == mediaSizeType) {
								return mediaSizeType;
							}
							// Otherwise the bin with the largest SizeInMb is remembered, and ties
							// keep the earlier bin. For example, if the preferred size sits only
							// in the output bin and the input bins hold 700 and 8500, the 8500
							// type is returned.
							if (selectedBin == null || bin.LoadedMediaSizeType.SizeInMb > selectedBin.LoadedMediaSizeType.SizeInMb) {
								selectedBin = bin;
							}
						}
					}
					// No bin with the needed medium size. Use biggest medium possible.
					if (selectedBin != null) {
						return selectedBin.LoadedMediaSizeType;
					}
				}
			}
			// Reached when no device is selected or no bin qualifies. It returns the client's own
			// backup size even when the shared setting had chosen the super client's size.
			return client.BackupMediumSizeType;
		}

		/// <summary>
		/// Creates a backup order from the client's backup settings, registers it, and adds its
		/// first Medium. Everything is persisted with one SaveChanges at the end of the lock.
		/// </summary>
		private Order CreateNewBackupMediumOrder(Client client) {
			if (client == null)
				throw new ArgumentNullException("client", "Client must be defined.");
			if (client.BackupMediumCover == null)
				throw new ArgumentNullException("client.BackupMediumCover");
			Order backupMedium = null;
			// Create and init new backup medium order
			lock (this.Database.SyncRoot) {
				backupMedium = new Order();
				backupMedium.Client = client;
				backupMedium.AETile = string.Empty;
				backupMedium.Operation = Operation.CollectingData;
				backupMedium.PriorityOrd = 2; // Higher priority for backup medium.
				backupMedium.MediumType = this.ClientManager.BackupMediumType;
				backupMedium.PatientName = string.Empty;
				backupMedium.CoverFormat = client.BackupMediumCover;
				backupMedium.PasswordPrintoutLabel = client.BackupMediumPasswordPrintoutLabel;
				backupMedium.Operation = Operation.CollectingData;
				backupMedium.State = OrderState.InProgress;
				backupMedium.IsEncrypted = client.IsBackupMediumEncrypted;
				// Calls the sizing helper, which takes SyncRoot again on this thread and may pick
				// a different size from the device bins.
				backupMedium.MediaSizeType = GetBackupMediumSizeType(client);
				// The AE title's series timeout raises this value in DispatchData when that
				// timeout is larger.
				backupMedium.TimeoutInSecs = 30;			// only for initial medium sizing
				backupMedium.DoVerify = client.DoBackupMediumVerify;
				// The medium is built only after the order is registered. Its image path is
				// derived from the order's MediaImageDirectory.
				this.AddOrder(backupMedium);

				// Add medium for this order
				var robotDevice = RobotDeviceFactory.GetInstance();
				Medium medium = new Medium();
				// The medium joins the order before its volume id is created, with 1 passed to
				// CreateVolumeId.
				backupMedium.Mediums.Add(medium);
				medium.MediaSizeType = backupMedium.MediaSizeType;
				medium.VolumeId = this.CreateVolumeId(medium, 1);
				medium.MediumImagePath = Path.Combine(backupMedium.MediaImageDirectory, medium.VolumeId);
				// The label file lives inside the medium's image folder:
				// <MediumImagePath>\TheLabel followed by the robot device's label extension.
				medium.LabelFilePath = Path.Combine(medium.MediumImagePath, "TheLabel" + robotDevice.LabelFileExtension);
				medium.LastModifiedDate = DateTime.Now;
				// A single save persists the medium and the settings assigned above.
				this.Database.SaveChanges();
			}
			using (log4net.ThreadContext.Stacks["Order"].Push(string.Format("Order:{0}", backupMedium.Identifier))) {
				Logger.DebugFormat("BackupMedium Order created for client '{0}'", backupMedium.Client.Name);
				Logger.DebugFormat("Client: '{0}'", client.Name);
				Logger.DebugFormat("Medium size is '{0}'\r\n", backupMedium.MediaSizeType.Description);
				Logger.DebugFormat("Option UseLargerMediums: '{0}' (defined for Client)", backupMedium.UseLargerMedium);
				Logger.DebugFormat("Priority: '{0}' (defined for Client)", (Priority)backupMedium.PriorityOrd);
				Logger.DebugFormat("IsEncrypted: '{0}' (defined for Client)", client.IsBackupMediumEncrypted);
				Logger.DebugFormat("Cover: '{0}' - '{1}'", backupMedium.CoverFormat.Description, backupMedium.CoverFormat.LabelFilePath);
			}
			return backupMedium;
		}
		
		/// <summary>
		/// Builds a collection order the same way as the patient order, using the AE title's
		/// Collection* settings or the client's fallback. It does not reload AE titles and sets no
		/// patient id.
		/// </summary>
		private Order CreateNewCollectionMediumOrder(Client client, AETitle aeTitle, ClientSource clientSource) {
			if (client == null)
				throw new ArgumentNullException("client");
			if (aeTitle == null)
				throw new ArgumentNullException("aeTitle");

			Order collectionMediumOrder = new Order();

			using (log4net.ThreadContext.Stacks["Order"].Push(string.Format("Order:{0}", collectionMediumOrder.Identifier))) {
				lock (this.Database.SyncRoot) {
					collectionMediumOrder.Client = client;
					collectionMediumOrder.AETile = aeTitle.AETitleText;
					collectionMediumOrder.Operation = Operation.CollectingData;
					collectionMediumOrder.PatientName = string.Empty;
					collectionMediumOrder.Operation = Operation.CollectingData;
					collectionMediumOrder.State = OrderState.InProgress;
					collectionMediumOrder.MediumType = this.ClientManager.CollectionMediumType;

					Logger.DebugFormat("CollectionMedium Order created for AE: '{0}' Client: '{1}'", aeTitle.AETitleText, client.Name);
					StringBuilder detailInfos = new StringBuilder();
					detailInfos.AppendFormat("Data received from '{0}' was assigned to client '{1}'.\r\n", aeTitle.AETitleText, client.Name);
					switch (clientSource) {
						case ClientSource.AssignedToAETitle:
							detailInfos.AppendLine("Client is assigned to Application Entity Title.");
							break;
						case ClientSource.ReferringPhysician:
							detailInfos.AppendLine("Client was found by referring physician tag.");
							break;
						case ClientSource.DefaultClient:
							detailInfos.AppendLine("Client is not assigned to AE and could not be found by ref. physician tag. Default client was assigned.");
							break;
					}
					detailInfos.AppendLine();

					// As with patient orders, the branch depends on the AE title having its own
					// client, not on how the client was resolved.
					if (aeTitle.Client != null) { // Parameters of ae title
						Logger.DebugFormat("Using parameters defined for AETitle '{0}'.", aeTitle.AETitleText);
						Logger.DebugFormat("Timeout:'{0} seconds'", aeTitle.CollectionMediumTimeoutSecs);
						detailInfos.AppendLine("Parameters defined for AE:");
						detailInfos.AppendFormat("Timeout:'{0}' seconds'\r\n", aeTitle.CollectionMediumTimeoutSecs);

						// Both collection cover settings are required here. A missing one throws
						// before the order is added.
						if (aeTitle.CollectionMediumCover == null)
							throw new ArgumentNullException("aeTitle.CollectionMediumCover");
						if (aeTitle.CollectionMediumPasswordPrintoutLabel == null)
							throw new ArgumentNullException("aeTitle.CollectionMediumPasswordPrintoutLabel");

						collectionMediumOrder.TimeoutInSecs = aeTitle.CollectionMediumTimeoutSecs;
						collectionMediumOrder.MediaSizeType = aeTitle.CollectionMediumSizeType;
						collectionMediumOrder.UseLargerMedium = aeTitle.CollectionMediumUseLarger;
						collectionMediumOrder.PriorityOrd = aeTitle.CollectionMediumPriority;
						collectionMediumOrder.CoverFormat = aeTitle.CollectionMediumCover;
						collectionMediumOrder.PasswordPrintoutLabel = aeTitle.CollectionMediumPasswordPrintoutLabel;
						collectionMediumOrder.IsEncrypted = aeTitle.IsCollectionMediumEncrypted;
						collectionMediumOrder.DoVerify = aeTitle.DoCollectionMediumVerify;
					}
					else { // Fallback to global parameters of client for collection medium
						Logger.DebugFormat("Timeout defined for AETitle '{0}' is {1} seconds.", aeTitle.AETitleText, aeTitle.CollectionMediumTimeoutSecs);
						// The timeout still comes from the AE title. The remaining settings come
						// from the client.
						collectionMediumOrder.TimeoutInSecs = aeTitle.CollectionMediumTimeoutSecs;
						detailInfos.AppendLine("Parameters defined for AE:");
						detailInfos.AppendFormat("Timeout is '{0}' seconds'\r\n", aeTitle.CollectionMediumTimeoutSecs);

						Logger.DebugFormat("Using fallback parameters defined for client '{0}'.", client.Name);
						detailInfos.AppendLine("");
						detailInfos.AppendLine("Using fallback parameters defined for client:");
						collectionMediumOrder.MediaSizeType = client.MediumSizeType;
						collectionMediumOrder.UseLargerMedium = client.UseLargerMedium;
						collectionMediumOrder.PriorityOrd = client.MediumPriority;
						collectionMediumOrder.CoverFormat = client.MediumCover;
						collectionMediumOrder.PasswordPrintoutLabel = client.MediumPasswordPrintoutLabel;
						collectionMediumOrder.IsEncrypted = client.IsEncrypted;
						collectionMediumOrder.DoVerify = client.DoVerify;
					}
					// A null media size or cover at this point throws before AddOrder, so no order
					// is stored.
					detailInfos.AppendFormat("Medium size is '{0}'\r\n", collectionMediumOrder.MediaSizeType.Description);
					detailInfos.AppendFormat("Priority is '{0}'\r\n", (Priority)collectionMediumOrder.PriorityOrd);
					detailInfos.AppendFormat("Label is '{0}' - '{1}' \r\n", collectionMediumOrder.CoverFormat.Description, collectionMediumOrder.CoverFormat.LabelFilePath);
					detailInfos.AppendFormat("Option UseLargerMedium is '{0}'\r\n", collectionMediumOrder.UseLargerMedium ? "on" : "off");
					detailInfos.AppendFormat("Option IsEncrypted is '{0}'\r\n", collectionMediumOrder.IsEncrypted ? "on" : "off");
					detailInfos.AppendFormat("Option DoVerify is '{0}'", collectionMediumOrder.DoVerify ? "on" : "off");
					collectionMediumOrder.DetailInfos = detailInfos.ToString();

					// Registers the order only after its description text is complete.
					this.AddOrder(collectionMediumOrder);
				} // Lock
				Logger.DebugFormat("MediaSizeType: '{0}'", collectionMediumOrder.MediaSizeType.Description);
				Logger.DebugFormat("Option UseLargerMediums: '{0}'", collectionMediumOrder.UseLargerMedium);
				Logger.DebugFormat("Priority: '{0}'", (Priority)collectionMediumOrder.PriorityOrd);
				Logger.DebugFormat("Cover: '{0}' - '{1}'", collectionMediumOrder.CoverFormat.Description, collectionMediumOrder.CoverFormat.LabelFilePath);
				// This line reports the AE title's encryption option rather than the value
				// assigned to the order.
				Logger.DebugFormat("IsEncrypted: '{0}'", aeTitle.IsCollectionMediumEncrypted);
			} // Logger.Context
			return collectionMediumOrder;
		}
	}
}
