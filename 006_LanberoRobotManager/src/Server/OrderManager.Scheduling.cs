/*
 * Loads pending orders and orphaned archive SOP instances into the in-memory caches (CachedOrders,
 * CachedBackupSops), then drives them forward in three routines that each take one step per call:
 * closing timed-out patient or collection orders, packing timed-out backup series onto backup
 * medium orders, and handing the most urgent ready order to the burn device. All of them
 * coordinate through Database.SyncRoot. The scheduling routines use Monitor.TryEnter with a 100 ms
 * wait and simply return if the lock is busy, leaving the work for the next cycle. The scheduling
 * routines read only the caches that InitializeOrderList fills, together with ClosingOrdersCounter
 * and LastOrderCommitedAt.
 */
using System;
using System.Linq;
using Lanbero.RobotManager.Server.Entities;
using System.Linq.Expressions;
using log4net;
using System.IO;
using System.Threading;
using Lanbero.RobotDevice;

namespace Lanbero.RobotManager.Server
{
    public partial class OrderManager
    {
        #region Methods

        /// <summary>
        /// Holds the database lock for the whole load. First it purges non-archive SopInstance rows
        /// older than seven days. Then it caches every order that is neither completed nor aborted,
        /// and finally caches archive SOP instances that belong to no order.
        /// </summary>
        public void InitializeOrderList()
        {
            lock (Database.SyncRoot)
            {
                #region Clean up obsolete sopinstans

                // The limit is midnight seven days before today: a row created just before that
                // midnight is removed, one created at that midnight is kept.
                DateTime oldDataLimit = DateTime.Now.Date.AddDays(-7);
                var oldSops = from sop in Database.SopInstances
                              where sop.CreatedDate < oldDataLimit
                                    && sop.IsArchiveData == false
                              select sop;

                if (oldSops.Any())
                {
                    Logger.DebugFormat("Removing {0} obsolete SopInstance records older than '{1}' from database  ...", oldSops.Count(), oldDataLimit.ToShortDateString());
                    try
                    {
                        // The date literal is built as month/day/year, so the server must read it
                        // in that order; a failure is only logged and loading continues.
                        ExecuteNativeSql(String.Format("DELETE from SopInstance WHERE (CreatedDate < '{0}/{1}/{2}') AND (IsArchiveData = 0)", oldDataLimit.Month, oldDataLimit.Day, oldDataLimit.Year));
                        Logger.DebugFormat("Obsolete SopInstance records removed from database.", oldSops.Count());
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Failed to remove obsolete SopInstance records from database.", ex);
                    }
                }
                #endregion

                // Eager-loading SopInstances, MediumType and Mediums lets the scheduling queries
                // read MediumType flags and Mediums from the cache without further loads.
                var query = from o in Database.Orders.Include("SopInstances").Include("MediumType").Include("Mediums")
                            where o.StateOrd != (int)OrderState.SuccessfullyCompleted
                            && o.StateOrd != (int)OrderState.Aborted
                            orderby o.OrderId
                            select o;

                // Each Count() here runs its query against the database again.
                Logger.DebugFormat("{0} orders loaded.", query.Count());
                Logger.DebugFormat("{0} sopinstances loaded.", Database.SopInstances.Count());

                foreach (var order in query)
                {
                    CachedOrders.Add(order);
                }

                //load all sopinstances without order which are stored in backup directory
                var restoreSops = from sop in Database.SopInstances.Include("Order")
                                  where sop.IsArchiveData == true
                                  && (sop.Order == null || sop.Order.StateOrd != (int)OrderState.SuccessfullyCompleted)

                                  orderby sop.SopInstanceId
                                  select sop;
                // This query also matches archive SOPs whose order is not completed, so the logged
                // counts include SOPs that the loop below does not cache.
                if (restoreSops.Count() > 0)
                {
                    Logger.DebugFormat("{0} uncompleted Backup Orders found.", restoreSops.Count());
                    Logger.DebugFormat("{0} SopInstances in uncompleted Backup Orders found. Loading SopInstance data...", restoreSops.Count());

                    foreach (var sop in restoreSops)
                    {
                        // Only SOPs with no order are cached as backup SOPs; the rest are counted
                        // but not added here.
                        if (sop.Order == null)
                        {
                            CachedBackupSops.Add(sop);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles at most one order per call: a patient or collection order at or before
        /// DataCollected whose last data arrived more than TimeoutInSecs ago and that is InProgress
        /// or Aborting, lowest Operation first. For example, data last received at 12:00:00 with a
        /// 60 s timeout makes the order eligible only after 12:01:00.
        /// </summary>
        private void CloseOuttimedPatientAndCollectionOrders()
        {
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                //failed to obtain lock, try again in next cycle
                return;
            }
            try
            {
                var orders = from o in CachedOrders
                             where (int)o.Operation <= (int)Operation.DataCollected
                             && (o.MediumType.IsPatientMedium || o.MediumType.IsCollectionMedium)
                             select o;

                var outtimeOrder = (from o in orders
                                    where o.LastDataReceivedAt.HasValue
                                        && DateTime.Now > o.LastDataReceivedAt.Value.AddSeconds(o.TimeoutInSecs)
                                        && (o.State == OrderState.InProgress || o.State == OrderState.Aborting)

                                    orderby o.Operation
                                    select o).FirstOrDefault();

                if (outtimeOrder != null)
                {
                    // Pushes "Order:<identifier>" onto the log4net "Order" context stack so every
                    // log line in this block carries it; disposing the scope pops it.
                    using (ThreadContext.Stacks["Order"].Push(String.Format("Order:{0}", outtimeOrder.Identifier)))
                    {
                        // Moving the order to DataCollected in memory and in the database stops
                        // further data being added before it is closed or aborted.
                        if ((int)outtimeOrder.Operation < (int)Operation.DataCollected)
                        {
                            outtimeOrder.Operation = Operation.DataCollected;
                            SaveCurrentOperationToDB(outtimeOrder.OrderId, Operation.DataCollected);
                            Logger.DebugFormat("Medium Order timed out. No DICOM-Data will be added anymore.");
                            Logger.DebugFormat("Timeout is {0} seconds. Last DICOM-Data received at {1}.", outtimeOrder.TimeoutInSecs, outtimeOrder.LastDataReceivedAt);
                        }
                        // This method only increments the counter; once it is 1 or more, no
                        // InProgress order is closed here, while Aborting orders are still moved
                        // to Abortable below.
                        if (ClosingOrdersCounter < 1) // close only one order per cycle
                        {
                            if (outtimeOrder.State == OrderState.InProgress)
                            {
                                ClosingOrdersCounter++;
                                CloseOrder(outtimeOrder);
                            }
                        }
                        // This reads the state as it is after the close step above has run.
                        if (outtimeOrder.State == OrderState.Aborting)
                        {
                            outtimeOrder.Operation = Operation.Abortable;
                            SaveCurrentOperationToDB(outtimeOrder.OrderId, Operation.Abortable);
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(Database.SyncRoot);
            }
        }

        /// <summary>
        /// Moves the SOP's temporary file into
        /// &lt;ReceivedDataDirectory&gt;/&lt;StudyInstanceUid&gt;/ under its own file name, unless
        /// the path already contains the order's directory as a substring. It returns without
        /// change when the SOP or its order is null or there is no temp location. For example,
        /// /tmp/a.dcm with directory D and study S becomes D/S/a.dcm.
        /// </summary>
        private void UpdateSopStorageLocation(SopInstance sop)
        {
            if (sop != null && sop.Order != null)
            {
                string file = sop.GetTempStorageLocation();
                if (string.IsNullOrEmpty(file))
                {
                    return;
                }
                if (!file.Contains(sop.Order.ReceivedDataDirectory))
                {
                    string location = Path.Combine(sop.Order.ReceivedDataDirectory, sop.StudyInstanceUid);
                    string newfile = Path.Combine(location, Path.GetFileName(file));
                    // CreateDirectory does nothing if the folder already exists; File.Move throws
                    // if the target file is already there.
                    Directory.CreateDirectory(location);
                    File.Move(file, newfile);
                }
            }
        }

        /// <summary>
        /// For each client, finds or opens the active backup medium order, then assigns orphaned
        /// archive series whose newest SOP arrived before the timeout, oldest SeriesDate first.
        /// When an order reaches the client's minimum fill level, it closes that order and opens a
        /// new one.
        /// </summary>
        private void AcceptOuttimedSeriesToBackupMedium()
        {
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                return;
            }
            try
            {
                foreach (var client in ClientManager.Clients)
                {
                    // Falls back to a 30 s timeout when the client has no backup order; otherwise
                    // the order's TimeoutInSecs replaces it.
                    DateTime timeoutTime = DateTime.Now.AddSeconds(-30);
                    Order backupMedOrder = GetActiveBackupMediumOrder(client);
                    if (backupMedOrder == null)
                    {
                        if (client.BackupMediumCover != null)
                        {
                            backupMedOrder = CreateNewBackupMediumOrder(client);
                        }
                    }
                    if (backupMedOrder != null)
                    {
                        timeoutTime = DateTime.Now.AddSeconds(-1 * backupMedOrder.TimeoutInSecs);
                    }

                    // some sops have been downloaded but never commited to a medium order -> let's re-add them to a new order
                    var restoreSops = (from sop in CachedBackupSops.ToList()
                                       where sop.Medium == null
                                       && sop.Client == client
                                       && sop.IsArchiveData == true
                                       && sop.Order == null
                                       group sop by sop.SeriesInstanceUid into serie
                                       where serie.Max(sop => sop.ReceivedOn).Value < timeoutTime
                                       orderby serie.Max(sop => sop.SeriesDate)
                                       select serie).ToList();

                    if (restoreSops.Count > 0)
                    {
                        long dataSize = 0;
                        foreach (var serie in restoreSops)
                        {
                            // Fetched again for each series because a previous iteration may have
                            // closed the order and opened a new one.
                            backupMedOrder = GetActiveBackupMediumOrder(client);
                            if (backupMedOrder == null)
                            {
                                backupMedOrder = CreateNewBackupMediumOrder(client);
                            }
                            // Usable capacity is 95% of the medium: 700 MB gives 700 × 1,048,576 ×
                            // 0.95 = 697,303,040 bytes. bytesLeft subtracts what the order already
                            // holds.
                            long mediumLimit = (long)(backupMedOrder.MediaSizeType.SizeInMb * 1024L * 1024L * 0.95);
                            long bytesLeft = mediumLimit - backupMedOrder.SopInstances.Sum(sop => sop.SizeOnDisk.Value);
                            // Only SOPs not yet on a medium count; every SOP summed here must have
                            // SizeOnDisk set, or Value throws.
                            dataSize = serie.Where(sop => sop.Medium == null).Sum(sop => sop.SizeOnDisk.Value);
#region write to medium
                            // There are three cases, with limit 697,303,040 and bytesLeft
                            // 100,000,000. An 800 MB series is larger than any medium, so it is
                            // split across media. A 90 MB series (94,371,840 bytes) fits and is
                            // added whole. A 200 MB series is skipped and waits for a fresh
                            // medium.
                            if (dataSize > mediumLimit)
                            {
                                int addedSops = 0;
                                long addedSopDataSize = 0;
                                var acceptedSops = from sop in serie where sop.Medium == null orderby sop.ReceivedOn select sop;
                                foreach (SopInstance sop in acceptedSops)
                                {
                                    // Using <= means a SOP that would exactly use up the remaining
                                    // space is not added. The loop stops at the first SOP that
                                    // does not fit, even if smaller ones follow.
                                    if (bytesLeft <= sop.SizeOnDisk.Value)
                                    {
                                        // no more sops can be added to medium
                                        break;
                                    }
                                    // ElementAt(0) requires the order to have at least one medium;
                                    // each SOP is linked to both the medium and the order, and the
                                    // order totals are kept in step.
                                    backupMedOrder.Mediums.ElementAt(0).SopInstances.Add(sop);
                                    backupMedOrder.SopInstances.Add(sop);
                                    backupMedOrder.TotalDataSize += sop.SizeOnDisk.Value;
                                    backupMedOrder.TotalSopCount += 1;
                                    backupMedOrder.LastModifiedDate = DateTime.Now;
                                    bytesLeft -= sop.SizeOnDisk.Value;
                                    addedSops++;
                                    addedSopDataSize += sop.SizeOnDisk.Value;
                                    UpdateSopStorageLocation(sop);
                                }
                                // Persists the new links and totals once per series, not once per
                                // SOP.
                                Database.SaveChanges();
                                // For example, bytesLeft at 5% of the limit gives a fill level of
                                // 95.00%.
                                double fillLevel = 100 - (bytesLeft * 100.0) / (mediumLimit);
                                Logger.DebugFormat(String.Format("-> Serie partially accepted to BackupMedium"));
                                Logger.DebugFormat("   Patient: '{0}'/'{1}'", serie.First().PatientName, serie.First().PatientId);
                                Logger.DebugFormat("   SeriesDescription/Date: '{0}' {1}", serie.First().SeriesDescription, serie.First().SeriesDate.HasValue ? serie.First().SeriesDate.Value.ToShortDateString() : "unknown");
                                Logger.DebugFormat("   Number of accepted Sops: {0}", addedSops);
                                Logger.DebugFormat("   Size of accepted Sops: {0}", BytesFormater.FormatBytes(addedSopDataSize));
                                Logger.DebugFormat("   Fill Level of Medium: {0:F2}%", fillLevel);
                            }
                            else if (dataSize <= bytesLeft)
                            {
                                var acceptedSops = from sop in serie where sop.Medium == null orderby sop.ReceivedOn select sop;
                                foreach (SopInstance sop in acceptedSops)
                                {
                                    backupMedOrder.Mediums.ElementAt(0).SopInstances.Add(sop);
                                    backupMedOrder.SopInstances.Add(sop);
                                    backupMedOrder.TotalDataSize += sop.SizeOnDisk.Value;
                                    backupMedOrder.TotalSopCount += 1;
                                    backupMedOrder.LastModifiedDate = DateTime.Now;
                                    bytesLeft -= sop.SizeOnDisk.Value;
                                    UpdateSopStorageLocation(sop);
                                }
                                // Only whole-series acceptance refreshes the order's patient-name
                                // content description.
                                backupMedOrder.UpdatePatientNameContentDescription();
                                Database.SaveChanges();
                                double fillLevel = 100 - (bytesLeft * 100.0) / (mediumLimit);
                                Logger.DebugFormat(String.Format("-> Serie accepted to BackupMedium"));
                                Logger.DebugFormat("   Patient: '{0}'/'{1}'", serie.First().PatientName, serie.First().PatientId);
                                Logger.DebugFormat("   SeriesDescription/Date: '{0}' {1}", serie.First().SeriesDescription, serie.First().SeriesDate.HasValue ? serie.First().SeriesDate.Value.ToShortDateString() : "unknown");
                                Logger.DebugFormat("   Number of Sops: {0}", serie.Count());
                                Logger.DebugFormat("   Total Size of Serie: {0}", BytesFormater.FormatBytes(dataSize));
                                Logger.DebugFormat("   Fill Level of Medium: {0:F2}%", fillLevel);
                            }
                            else
                            {
                                // Skipping here also skips the fill check, so a series the order
                                // did not take cannot trigger its closing.
                                continue;
                            }
#endregion


                            // With BackupMinFillLevel 90, limit 697,303,040 and bytesLeft
                            // 60,000,000: 100 − 8.60 = 91.40, so the order is closed.
                            double filledPercentage = 100 - (bytesLeft * 100.0) / mediumLimit;
                            if (filledPercentage >= backupMedOrder.Client.BackupMinFillLevel)
                            {
                                // The thread already owns the lock through TryEnter, so this
                                // re-enters it. The new order is opened at once so later series of
                                // this client can go onto it.
                                lock (Database.SyncRoot)
                                {
                                    backupMedOrder.Operation = Operation.DataCollected;
                                    SaveCurrentOperationToDB(backupMedOrder.OrderId, Operation.DataCollected);
                                    ClosingOrdersCounter++;
                                    CloseOrder(backupMedOrder);
                                    backupMedOrder = CreateNewBackupMediumOrder(client);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Releases the lock taken by the successful TryEnter; the early return above never
                // reaches this.
                Monitor.Exit(Database.SyncRoot);
            }
        }


        /// <summary>
        /// Starts at DateTime.MinValue, so the first call passes the 10 s throttle.
        /// </summary>
        private DateTime LastOrderCommitedAt { get; set; }

        /// <summary>
        /// Checks the cheap conditions first: the 10 s throttle, whether the device accepts a job,
        /// and then the lock. It then submits the InProgress, ReadyToBurn order with the highest
        /// PriorityOrd, taking the earliest CreatedDate on a tie.
        /// </summary>
        private void CommitNextOrderToDevice()
        {
            if (DateTime.Now.Subtract(LastOrderCommitedAt) < TimeSpan.FromSeconds(10))
            {
                return;
            }
            IRobotDevice device = RobotDeviceFactory.GetInstance();

            if (device.CanGetNewJob() == false)
            {
                return;
            }
            
            if (!Monitor.TryEnter(Database.SyncRoot, 100))
            {
                return;
            }
            try
            {
                if (CachedOrders.Any())
                {
                    var orders = from o in CachedOrders
                                 where o.State == OrderState.InProgress &&
                                       o.Operation == Operation.ReadyToBurn
                                 orderby o.PriorityOrd descending, o.CreatedDate
                                 select o;

                    Order order = orders.FirstOrDefault();
                    if (order != null)
                    {
                        using (ThreadContext.Stacks["Order"].Push(String.Format("Order:{0}", order.Identifier)))
                        {
                            // Mediums must be loaded before submitting the order and before
                            // counting them in the log line below.
                            if (!order.Mediums.IsLoaded)
                            {
                                order.Mediums.Load();
                            }
                            // Saving ProcessingByBurnDevice before submitting keeps the same order
                            // from being picked again. If submitting throws, the operation stays
                            // saved and the throttle time is not updated.
                            order.Operation = Operation.ProcessingByBurnDevice;
                            Database.SaveChanges();
                            
                            SubmitBurnJobsToDevice(order);
                            LastOrderCommitedAt = DateTime.Now;
                        }
                        // This line is logged after the "Order" context has been popped, so it
                        // does not carry the order identifier.
                        Logger.DebugFormat("{0} medium(s) comitted to burn device.", order.Mediums.Count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(Database.SyncRoot);
            }
        }
        #endregion
    }
}
