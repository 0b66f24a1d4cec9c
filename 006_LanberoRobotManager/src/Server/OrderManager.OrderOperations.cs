/*
 * Keeps cached orders moving between states and adds new orders and SOP instances to the database.
 * Each Check method tries Database.SyncRoot for up to 100 ms and returns without work if the lock
 * is busy, so a call is skipped rather than blocked. Under the lock the methods pick orders from
 * CachedOrders by State and Operation and advance them. CheckCommitedOrders finishes burned orders
 * as successful, partially failed or failed. The other checks pause, abort with cleanup, replay or
 * retry orders. Replay and retry send orders back through CloseOrder after raising
 * ClosingOrdersCounter. AddOrder and AddSopInstanceToOrder take the same lock, but wait for it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using ClearCanvas.Dicom;
using ClearCanvas.Dicom.IO;
using ClearCanvas.Dicom.Utilities;
using log4net;
using log4net.Filter;
using log4net.Repository.Hierarchy;
using Lanbero.RobotDevice;
using Lanbero.RobotManager.Server.Code;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Licensing;
using LicenseException = Lanbero.RobotManager.Server.Licensing.LicenseException;
using Medium = Lanbero.RobotManager.Server.Entities.Medium;
using SopInstance = Lanbero.RobotManager.Server.Entities.SopInstance;

namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// This class manages the (one and only) active order (database only).
    /// All order operations (add, read, watch) that are related to the active order and the database are executed within this 
    /// class.
    /// This class is also responsible to do all updates of the active order in the database (timers).
    /// </summary>
    public partial class OrderManager
    {
        #region methods

        #region ORDER OPERATIONS

        // checks the status of medium during on burnjob - all media ready - start printing password and delete data
        private void CheckCommitedOrders()
        {
            // check burnprocess is done
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                // The lock was not obtained within 100 ms, so this call does nothing and the
                // orders are examined on a later call.
                return;
            }
            try
            {
                // ToList takes a snapshot, so changing an order's state inside the loop does not
                // disturb the enumeration.
                foreach (Order order in CachedOrders.Where(o => o.Operation == Operation.ProcessingByBurnDevice && o.State == OrderState.InProgress).ToList())
                {
                    using (ThreadContext.Stacks["Order"].Push(string.Format("Order:{0}", order.Identifier)))
                    {
                        // An order without mediums is skipped and keeps its current state and
                        // operation.
                        if (order.Mediums.Count == 0)
                        {
                            continue; // order only contains macro files - nothing to burn
                        }
                        // The all-failed test comes before the any-failed test, so a wholly failed
                        // order becomes Failed rather than FailedPartially. Orders whose mediums
                        // are still in other states match no branch and are examined again later.
                        if (order.Mediums.All(m => m.State == MediumJobStatusCodes.BurnJobFailed || m.State == MediumJobStatusCodes.CreateMediumFailed))
                        {
                            // all medium are in error state
                            order.State = OrderState.Failed;
                            Database.SaveChanges();

                            Logger.ErrorFormat("Burning of all media failed.");
                        }
                        else if (order.Mediums.Any(m => m.HasState(MediumJobStatusCodes.BurnJobFailed) || m.HasState(MediumJobStatusCodes.CreateMediumFailed)))
                        {
                            // at least on medium is in error state
                            order.State = OrderState.FailedPartially; // handled in CheckForReplayedOrders
                            Database.SaveChanges();

                            Logger.ErrorFormat("Burning of one or more media failed.");
                        }
                        else if (order.Mediums.All(m => m.State == MediumJobStatusCodes.Success))
                        {
                            // all medium created - do some cleaning
                            order.Operation = Operation.ProcessedByBurnDevice;

                            // Save all Pws in Password-Table
                            if (order.Password != null && order.Password != string.Empty)
                            {
                                // SOP instances are loaded if needed, because the patient's birth
                                // date and id are taken from the first one. This requires at least
                                // one SOP instance.
                                if (!order.SopInstances.IsLoaded)
                                {
                                    order.SopInstances.Load();
                                }
                                var password = new Password();
                                password.CreatedDate = DateTime.Now;
                                password.LastModifiedDate = DateTime.Now;
                                password.PatientName = order.PatientName;
                                password.ThePassword = order.Password.Trim();
                                // A missing birth date is stored as a fixed placeholder date, so
                                // the password row always has a value.
                                if (order.SopInstances.First().PatientsBirthdate != null)
                                {
                                    password.DateOfBirth = order.SopInstances.First().PatientsBirthdate.Value;
                                }
                                else
                                {
                                    password.DateOfBirth = new DateTime(1900, 1, 1);
                                }
                                password.PatientID = order.SopInstances.First().PatientId;
                                password.OrderID = order.OrderId;
                                password.OrderIdentifier = order.Identifier;
                                Database.AddToPassword(password);

                                // Print password-label
                                ThreadStart startFunction = () => 
                                {
                                    try
                                    {
                                        Logger.DebugFormat("Starting to print password-printout"); 
                                        PasswordPrintout.Print(order.OrderId);
                                        Logger.DebugFormat("Password-printout done.");
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Error("Error while printing password label.", ex);
                                    }
                                };

                                Thread thread = new Thread(startFunction);
                                thread.SetApartmentState(ApartmentState.STA); // important: needed for WPF objects
                                thread.Priority = ThreadPriority.BelowNormal;
                                thread.Name = string.Format("Printout Order [{0}]", order.Identifier);
                                thread.Start();
                                if (!thread.Join(TimeSpan.FromSeconds(60)))
                                {
                                    thread.Abort();
                                    Logger.Error("Printing password label timed out.");
                                }

                                Database.SaveChanges();
                                Logger.DebugFormat("Password saved to Database.");
                            }

                            // Cleanup of data
                            try
                            {
                                // The success state is saved inside the try, so the cleanup in
                                // finally runs even if this SaveChanges throws.
                                order.Operation = Operation.SuccessfullyCompleted;
                                order.State = OrderState.SuccessfullyCompleted;
                                Database.SaveChanges();
                                Logger.InfoFormat("All media successfully created.");
                            }
                            finally
                            {
                                // Cleanup removes stored SOP files, medium folders and the SOP
                                // rows in the database. It then detaches the remaining SOP
                                // entities from the context.
                                CleanupStoredSops(order);
                                CleanupMediumFolders(order);
                                DeleteSopInstancesInDb(order);
                                order.SopInstances.ToList().ForEach(sop => Database.Detach(sop));
                            }
                        }
                    }
                }
            }
            finally
            {
                // The lock is released on every path, including exceptions thrown by the cleanup.
                Monitor.Exit(Database.SyncRoot);
            }
        }
        // checks if something needs to be done with the order
        private void CheckForPausingOrders()
        {
            // Only the first pausing order is switched to Paused on each call.
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                return;
            }
            try
            {
                Order pausingOrder = CachedOrders.Where(o => o.State == OrderState.Pausing).FirstOrDefault();
                if (pausingOrder != null)
                {
                    pausingOrder.State = OrderState.Paused;
                    Database.SaveChanges();
                    using (ThreadContext.Stacks["Order"].Push(string.Format("Order:{0}", pausingOrder.Identifier)))
                    {
                        Logger.DebugFormat("Order paused. No burnjobs will be sent to burn device.");
                    }
                }
            }
            finally
            {
                Monitor.Exit(Database.SyncRoot);
            }
        }
        private void CheckForAbortingOrders()
        {
            // The device is fetched before the lock, because burn jobs may need aborting on it.
            IRobotDevice device = RobotDeviceFactory.GetInstance();
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                return;
            }
            try
            {
                Order abortingOrder = CachedOrders
                    .Where(
                        o =>
                        o.State == OrderState.Aborting || o.State == OrderState.AbortingFromPause
                    )
                    .FirstOrDefault();

                if (abortingOrder != null)
                {
                    // Four cases allow immediate cleanup. The first is an abort requested from
                    // pause. The second is an abort while ReadyToBurn, before any burn job. The
                    // third is an abort after the worker set Abortable. The fourth is an abort
                    // when no close thread is running and the order stopped between DataCollected
                    // and ReadyToBurn, for example after failing while compiling content.
                    bool abortingFromPause = abortingOrder.State == OrderState.AbortingFromPause;
                    bool abortingStateBeforeBurnJob = abortingOrder.State == OrderState.Aborting &&
                                                      abortingOrder.Operation == Operation.ReadyToBurn;
                    bool abortingOperationStillAbortable = abortingOrder.State == OrderState.Aborting &&
                                                      abortingOrder.Operation == Operation.Abortable;
                    // no order is being processed: one that failed (or stopped) after collecting is abortable as it is
                    bool abortingOrderNotInProcess = abortingOrder.State == OrderState.Aborting && ClosingOrdersCounter < 1 &&
                                                     abortingOrder.Operation >= Operation.DataCollected && abortingOrder.Operation < Operation.ReadyToBurn;
                    // In these cases no burn job has been sent, so the data is deleted directly
                    // and the order becomes Aborted.
                    if (abortingFromPause || abortingStateBeforeBurnJob || abortingOperationStillAbortable || abortingOrderNotInProcess)
                    {
                        using (ThreadContext.Stacks["Order"].Push(string.Format("Order:{0}", abortingOrder.Identifier)))
                        {
                            Logger.DebugFormat("Order aborted. All data will be deleted.");
                            CleanupStoredSops(abortingOrder);
                            CleanupMediumFolders(abortingOrder);
                            DeleteSopInstancesInDb(abortingOrder);
                            abortingOrder.SopInstances.ToList().ForEach(sop => Database.Detach(sop));
                        }
                        abortingOrder.State = OrderState.Aborted;
                        Database.SaveChanges();
                    }
                    else if (abortingOrder.State == OrderState.Aborting && abortingOrder.Operation == Operation.ProcessingByBurnDevice)
                    {
                        // While burning, every medium's job is aborted on the device before the
                        // data is deleted. An aborting order matching no case here, such as one
                        // whose close thread is still running, is checked again on a later call.
                        foreach (Medium medium in abortingOrder.Mediums)
                        {
                            device.AbortMediumJob(MediumToDTO(medium));
                        }
                        using (ThreadContext.Stacks["Order"].Push(string.Format("Order:{0}", abortingOrder.Identifier)))
                        {
                            Logger.WarnFormat("Order aborted. Burnjobs cancelled. All data will be deleted.");
                            CleanupStoredSops(abortingOrder);
                            CleanupMediumFolders(abortingOrder);
                            DeleteSopInstancesInDb(abortingOrder);
                            abortingOrder.SopInstances.ToList().ForEach(sop => Database.Detach(sop));
                        }
                        abortingOrder.State = OrderState.Aborted;
                        Database.SaveChanges();
                    }
                }
            }
            finally
            {
                Monitor.Exit(Database.SyncRoot);
            }
        }

        private void CheckForFailedOrders()
        {
            Order failedOrder = null;
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                return;
            }
            try
            {
                failedOrder = CachedOrders.Where(o => o.State == OrderState.Failed || o.State == OrderState.FailedPartially).FirstOrDefault();
            }
            finally
            {
                Monitor.Exit(Database.SyncRoot);
            }
        }
        private void CheckForReplayedOrders()
        {
            Order replayOrder = null;
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                return;
            }
            try
            {
                // Only the first replay order is handled per call. The three tests below cover
                // disjoint Operation ranges, so at most one applies; an order beyond ReadyToBurn
                // stays in Replay.
                replayOrder = CachedOrders.Where(o => o.State == OrderState.Replay).FirstOrDefault();
                // reset good mediums states
                if (replayOrder != null)
                {
                    // At ReadyToBurn the media already exist, so the order simply returns to
                    // InProgress and burning continues.
                    if (replayOrder.Operation == Operation.ReadyToBurn)
                    {
                        // only sopinstances removed - continue with burning
                        replayOrder.State = OrderState.InProgress;
                        Database.SaveChanges();
                    }
                    // Between PackagingData and ReadyToBurn the order is closed again, but only
                    // when no other close thread is running. Otherwise the method returns with the
                    // order still in Replay, so it is tried again on a later call.
                    if (replayOrder.Operation < Operation.ReadyToBurn && replayOrder.Operation >= Operation.PackagingData)
                    {
                        // medium will be deleted without burning
                        // thumbs need to be recreated, cause last part of the sopinstances array in thumb is missing
                        if (ClosingOrdersCounter < 1) // limit mediums that will be closed
                        {
                            replayOrder.State = OrderState.InProgress;
                            replayOrder.LastModifiedDate = DateTime.Now;
                            Database.SaveChanges();
                            ClosingOrdersCounter++;
                            CloseOrder(replayOrder);
                        }
                        else return; // return from if statement and check again next time - return ist equal to continue
                    }
                    // An order still collecting data only returns to InProgress.
                    if (replayOrder.Operation < Operation.PackagingData) // still collecting (a backup medium as well) - nothing to do, its timeout closes it
                    {
                        replayOrder.State = OrderState.InProgress;
                        Database.SaveChanges();
                    }
                }
            }
            finally
            {
                Monitor.Exit(Database.SyncRoot);
            }
        }
        private void CheckForRetriedOrders()
        {
            Order retriedOrder;
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                return;
            }
            try
            {
                // Retry is matched on the stored integer StateOrd. Only the first matching order
                // is handled per call.
                retriedOrder = CachedOrders.Where(o => o.StateOrd == (int)OrderState.Retry).FirstOrDefault();
                if (retriedOrder != null)
                {
                    // SOP instances are loaded so the mediums' SOP links can be cleared before
                    // deletion.
                    if (!retriedOrder.SopInstances.IsLoaded)
                    {
                        retriedOrder.SopInstances.Load();
                    }
                    using (ThreadContext.Stacks["Order"].Push(string.Format("Order:{0}", retriedOrder.Identifier)))
                    {
                        if (retriedOrder.Operation >= Operation.DataCollected &&
                            retriedOrder.Operation < Operation.ReadyToBurn)
                        {
                            // medium will be deleted without burning
                            // thumbs need to be recreated, cause last part of the sopinstances array in thumb is missing
                            // It was possible, that Close Order was called in Handler.cs twice, if
                            // an error happend during the first closing attempt: 
                            // InProgress -> Error -> Retry -> InProgress -> CloseOrder -> Error -> Retry -> InProgress -> CloseOrder
                            // Now, all mediums are deleted from the database, on the first retry.

                            // Delete the mediums from database and disk
                            CleanupMediumFolders(retriedOrder);
                            // Each SOP instance is unlinked from its medium before the medium is
                            // deleted, so the SOP rows survive and can be packaged again.
                            foreach (Medium medium in retriedOrder.Mediums.ToList())
                            {
                                foreach (SopInstance sop in medium.SopInstances.ToList())
                                {
                                    sop.Medium = null;
                                }
                                Database.DeleteObject(medium);
                            }

                            // Resetting to DataCollected makes the worker start again from the
                            // packaging stage. The order then no longer matches the burn test
                            // below in the same call.
                            retriedOrder.Operation = Operation.DataCollected;
                            retriedOrder.State = OrderState.InProgress;
                            Database.SaveChanges();

                            Logger.Info("Order retries to create mediums and content.");
                            ClosingOrdersCounter++;
                            CloseOrder(retriedOrder);
                        }
                        if (retriedOrder.Operation == Operation.ProcessedByBurnDevice ||
                            retriedOrder.Operation == Operation.ProcessingByBurnDevice ||
                            retriedOrder.Operation == Operation.ReadyToBurn)
                        {
                            // medium created
                            foreach (var medium in retriedOrder.Mediums)
                            {
                                // Medium states are reset to UNDEFINED so CheckCommitedOrders does
                                // not see the old success or failure states. Orders outside both
                                // Operation ranges stay in Retry.
                                medium.StateOrd = (int)MediumJobStatusCodes.UNDEFINED;
                            }
                            retriedOrder.Operation = Operation.ReadyToBurn;
                            retriedOrder.State = OrderState.InProgress;
                            retriedOrder.LastModifiedDate = DateTime.Now;
                            Database.SaveChanges();
                            Logger.DebugFormat("Retry to burn media.");
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(Database.SyncRoot);
            }
        }
        // checks if all the legal stuff is satisfied to process..
        private void CheckLicense(Order order)
        {
            // A null order is not checked. A missing license object raises LicenseException, which
            // the media worker turns into a Failed order.
            if (order == null)
            {
                return;
            }
            ILicense license = RobotManagerServer.License;
            if (license == null)
            {
                throw new LicenseException("RobotManagerServer.License returned no license object.");
            }
            MediaSizeType mediaSizeType = order.MediaSizeType;
            // Blu-ray sized media need the Blu-ray license feature; the media size type must be
            // set for this check.
            if (mediaSizeType.GetIsBlueraySize() && !ILicenseExtension.CheckBlueRaySupportLicensed(license))
            {
                throw new LicenseException(
                    string.Format("The mediatype '{0}' used for this order is not licensed.",
                                  mediaSizeType.Description));
            }
            Client client = order.Client;
            // The multi-client feature is required only when both the order's client and the super
            // client exist and differ by ClientId.
            if (client != null && ClientManager.SuperClient != null && client.ClientId != ClientManager.SuperClient.ClientId && !ILicenseExtension.CheckMultiClientSupportLicensed(license))
            {
                throw new LicenseException(
                    string.Format("The client '{0}' used for this order is not licensed.",
                                  client.Name));
            }
        }

        #endregion

        #region ADD (ORDER, SopInstance)

        /// <summary>
        /// Adds an Order to the database. 
        /// After adding, the order's storage directories are created and the order is cached.
        /// </summary>
        /// <param name="order"></param>
        private void AddOrder(Order order)
        {
            // The order, its CoverFormat and its PasswordPrintoutLabel must all be set before
            // anything is saved.
            if (order == null)
            {
                throw new ArgumentNullException("Order");
            }
            if (order.CoverFormat == null)
            {
                throw new ArgumentNullException("order.CoverFormat");
            }
            if (order.PasswordPrintoutLabel == null)
            {
                throw new ArgumentNullException("order.PasswordPrintoutLabel");
            }
            // This uses a blocking lock, unlike the Check methods' TryEnter, so adding an order
            // always waits for the database.
            lock (Database.SyncRoot)
            {
                // The first save assigns OrderId, which the identifier and the directory names
                // need. If a directory step fails afterwards, the saved order is not added to
                // CachedOrders.
                Database.AddToOrders(order);
                Database.SaveChanges();

                order.Identifier = CreateOrderIdentifier(order);

                // create order storage directory for incoming data   
                try
                {
                    // The incoming-data root comes from settings. The received data goes into a
                    // "ReceivedData" subfolder of the order's named directory, written with a
                    // trailing separator.
                    var directory = Properties.Settings.Default.IncomingDataStorageLocation;
                    directory = directory.Trim();
                    if (string.IsNullOrEmpty(directory))
                    {
                        throw new ArgumentNullException("IncomingDataStorageLocation is not defined.");
                    }
                    directory = Path.Combine(directory, GetPrettyDirectoryName(order));
                    order.ReceivedDataDirectory = Path.Combine(directory, @"ReceivedData\");
                    Directory.CreateDirectory(order.ReceivedDataDirectory);
                }
                catch (Exception ex)
                {
                    throw new Exception("Failed to create ReceivedDataDirectory for order.", ex);
                }

                // create temp image storage directory for generated mediums
                try
                {
                    // Medium images go under the temp media root in a directory with the same name
                    // as the incoming-data one.
                    string mediaImageDir = Properties.Settings.Default.TempMediaStorageLocation;
                    mediaImageDir = mediaImageDir.Trim();
                    if (string.IsNullOrEmpty(mediaImageDir))
                    {
                        throw new ArgumentNullException("TempMediaStorageLocation is not defined.");
                    }
                    order.MediaImageDirectory = Path.Combine(mediaImageDir, GetPrettyDirectoryName(order));
                    Directory.CreateDirectory(order.MediaImageDirectory);
                }
                catch (Exception ex)
                {
                    throw new Exception("Failed to create MediaImageDirectory for order.", ex);
                }

                order.LastModifiedDate = DateTime.Now;
                // The second save stores the identifier, the directories and the modification
                // time; the order is cached only after that.
                Database.SaveChanges();

                CachedOrders.Add(order);
            }
        }

        /// <summary>
        /// Builds names such as "#00042 yyyy-MM-dd &lt;medium type name&gt;" from the order id
        /// padded to 5 digits and the creation date. The order's MediumType must be loaded.
        /// </summary>
        private static string GetPrettyDirectoryName(Order order)
        {
            return string.Format("#{0:D5} {1:D4}-{2:D2}-{3:D2} {4}", order.OrderId, order.CreatedDate.Year,
                                 order.CreatedDate.Month, order.CreatedDate.Day, order.MediumType.Name);
        }

        /// <summary>
        /// Adds a SopInstance to Database and assigns it to the given order.
        /// </summary>
        /// <param name="order"></param>
        /// <param name="sopInstance"></param>
        private void AddSopInstanceToOrder(Order order, SopInstance sopInstance)
        {
            // do some validation
            if (sopInstance == null)
            {
                throw new ArgumentNullException("sopInstance");
            }
            // The SOP instance must be new, meaning unassigned and detached, and the order must
            // already be saved.
            if (sopInstance.Order != null)
            {
                throw new InvalidOperationException(string.Format("SopInstance is already assigned to Order '{0}'",
                                                                  sopInstance.Order));
            }
            if (sopInstance.EntityState != EntityState.Detached)
            {
                throw new InvalidOperationException("SopInstance was already saved to Database.");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (order.EntityState == EntityState.Detached)
            {
                throw new InvalidOperationException("Order must be saved to Database before adding SopInstances.");
            }

            lock (Database.SyncRoot)
            {
                // A SOP instance without a client takes the order's client. One with a client must
                // hold the very same Client object as the order, because ReferenceEquals is
                // compared rather than ids.
                if (sopInstance.Client == null)
                {
                    if (order.Client == null)
                    {
                        throw new InvalidOperationException("No Client is assigned for Order.");
                    }
                    Database.SopInstances.AddObject(sopInstance);
                    sopInstance.Client = order.Client;
                }
                else
                {
                    if (ReferenceEquals(sopInstance.Client, order.Client) == false)
                    {
                        throw new Exception(string.Format("Client of SopInstance: {0} differs from Client of Order {1}", sopInstance.Client.Name, order.Client == null ? null : order.Client.Name));
                    }
                    Database.SopInstances.AddObject(sopInstance);
                }
                order.SopInstances.Add(sopInstance);
                order.LastDataReceivedAt = DateTime.Now;
                // Totals grow with each added SOP instance; SizeOnDisk must have a value here.
                order.TotalDataSize += sopInstance.SizeOnDisk.Value;
                order.TotalSopCount += 1;
                try
                {
                    // If updating the patient-name description fails, the error is logged and only
                    // the existing PatientName is reformatted. The SOP instance is still saved.
                    order.UpdatePatientNameContentDescription();
                }
                catch (Exception ex)
                {
                    Logger.ErrorFormat("Failed to update medium content description. Message was: {0}", ex.Message);
                    // try again in known way
                    if (!string.IsNullOrEmpty(order.PatientName))
                    {
                        order.PatientName = order.PatientName.Format();
                    }
                }
                order.LastModifiedDate = DateTime.Now;
                Database.SaveChanges();
            }
        }

        #endregion

        #endregion

    }
}
