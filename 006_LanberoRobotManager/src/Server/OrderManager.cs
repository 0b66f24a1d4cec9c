namespace Lanbero.RobotManager.Server
{
  using System;
  using System.IO;
  using System.Collections.Generic;
  using System.Linq;
  using System.ServiceModel;
  using System.Data;
  using System.Data.Entity.Core.EntityClient;
  using System.Data.Common;
  using System.ComponentModel;
  using System.Threading;
  using Lanbero.RobotManager.Server.Entities;
  using Lanbero.Library;
  using Lanbero.RobotManager.Server.Licensing;
  using System.Printing;
  using System.Data.Entity.Core.Objects;

  /// <summary>
  ///   The OrderManager loads orders from the Database and dispatches them to the 
  ///   robot queue order by order. It supports collection and data storage 
  ///   from multiple clients and providing MediaLabels to the printer device. 
  ///   The servie loop connects to the database withn a frequency of 2000ms. 
  /// </summary>
  public partial class OrderManager
  {
    private const int MaxClosingOrdes = 1;

    private static DateTime? lastIdentifyByUpdateAt;
    private static String lastIdentifyBy;

    /// <summary>
    ///   The Database of the service.
    /// </summary>
    private RobotManagerEntities Database { get; set; }

    /// <summary>
    /// Clientmanager
    /// </summary>
    private ClientManager ClientManager { get; set; }

    /// <summary>
    /// Cached orders for fast lookup.
    /// </summary>
    private List<Order> CachedOrders { get; set; }

    /// <summary>
    /// Cached SopInstances for fast lookup.
    /// </summary>
    private List<SopInstance> CachedBackupSops { get; set; }

    /// <summary>
    /// Number of actually closing orders.
    /// </summary>
    private int ClosingOrdersCounter { get; set; }

    /// <summary>
    /// Initialize an instance of the <see cref="OrderManager"/> class.
    /// </summary>
    /// <param name="robotManagerEntities">Initialized object context.</param>
    /// <param name="clientManager">Clientmanager</param>
    public OrderManager(RobotManagerEntities robotManagerEntities, ClientManager clientManager)
    {
      // Validate Parameter
      //
      if (robotManagerEntities == null)
      {
        throw new ArgumentNullException("objectContext");
      }
      Database = robotManagerEntities;

      // Validate Parameter
      //
      if (clientManager == null)
      {
        throw new ArgumentNullException("clientManager");
      }

      // Initialize
      //
      CachedOrders = new List<Order>();
      CachedBackupSops = new List<SopInstance>();
      this.ClientManager = clientManager;
      this.LastOrdersUpdate = SQLDateTimeValues.MinValue;
      this.UpdateTimer = new Timer(DoUpdateLoop);

      // Start OrderManager Thread
      //
      RobotManagerServer.CurrentStateChanged += ServerCurrentStateChanged;
    }

    private void AuditPerfomanceTime(string description, Action workload)
    {
      description = String.IsNullOrWhiteSpace(description) ? "Unkown" : description;
      System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
      watch.Start();
      try
      {
        workload.Invoke();
      }
      finally
      {
        watch.Stop();
        Logger.DebugFormat(
          "Execution of '{0}' took {1}ms.", 
          description, 
          watch.ElapsedMilliseconds);
      }
    }

    /// <summary>
    ///   Called whenever the ServerState changes.
    /// </summary>
    private void ServerCurrentStateChanged(object sender, ServerStateEventArgs e)
    {
      switch (e.NewState)
      {
        case ServerState.StartedUp:
          {
            // start querying the data base for the first time
            //
            Logger.Info("Orders initialized - ready to receive DICOM data.");
            StartUpdateLoop();
          }
          break;
        case ServerState.Shuttingdown:
          {
            // Happens whenever the Server is about to shutdown
            //
            StopUpdateLoop();
          }
          break;
        default:
          {
            // ignore all other state transitions
            //
          }
          break;
      }
    }

    private Timer UpdateTimer { get; set; }
    private Boolean IsUpdateInProgress { get; set; }
    private DateTime LastOrdersUpdate { get; set; }

    private void StartUpdateLoop()
    {
      // start loop with a frequency of 2000ms
      //
      UpdateTimer.Change(0, 2000);
    }

    private void StopUpdateLoop()
    {
      // postpone the next run of the loop as far as possible
      //
      UpdateTimer.Change(int.MaxValue, 1000);
    }

    /// <summary>
    /// Loads new and changed orders from the database and processes all pending order states.
    /// </summary>
    /// <param name="state">Undocumented</param>
    private void DoUpdateLoop(object state)
    {
      // skip if the previous run is still in progress
      //
      if (IsUpdateInProgress)
      {
        return;
      }
      IsUpdateInProgress = true;
      try
      {
        // enter synchronized area
        //
        lock (Database.SyncRoot)
        {
          // Check for updated orders
          //
          Database.Orders.MergeOption = MergeOption.OverwriteChanges;
          Database.Values.MergeOption = MergeOption.OverwriteChanges;
          var newOrders = Database.Orders
            .Include(o => o.Mediums)
            .Where(o => 
              ((o.StateOrd != 40) && (o.StateOrd != 130)))
            .Where(o =>
              ((o.LastModifiedDate > LastOrdersUpdate) || o.Mediums.Any(m => m.LastModifiedDate > LastOrdersUpdate)))
              .ToList();
          if (newOrders.Count > 0)
          {
            LastOrdersUpdate = newOrders.Max(o => o.LastModifiedDate);
          }

          // Add and update orders that are cached for faster lookup only
          //
          foreach (Order order in newOrders)
          {
            if (!this.CachedOrders.Contains(order))
              this.CachedOrders.Add(order);
          }

          // Calculate license states
          //
          var singleClientModeActiveFlag = Database.GetValue("IsSingleClientModeActive", true);
          if (!RobotManagerServer.License.CheckMultiClientSupportLicensed() && !singleClientModeActiveFlag)
          {
            Database.SetValue("IsSingleClientModeActive", true);
            Database.SaveChanges();
          }

          // Close timedout orders
          //
          this.CloseOuttimedPatientAndCollectionOrders();

          // Accept timedout series in backup mode
          //
          if (RobotManagerServer.License.CheckBackupMediumSupportLicensed())
          {
            this.AcceptOuttimedSeriesToBackupMedium();
          }

          // Commit the next pending Order to Device
          //
          this.CommitNextOrderToDevice();

          // Monitor state of commited orders
          //
          this.CheckCommitedOrders();

          // Manage interrupted orders
          //
          this.CheckForPausingOrders();
          this.CheckForAbortingOrders();

          // Manage error orders
          //
          this.CheckForFailedOrders();

          // Manage replay requests
          //
          this.CheckForReplayedOrders();

          // Manage retry requests
          //
          this.CheckForRetriedOrders();
        }
      }
      catch (Exception ex)
      {
        Logger.ErrorFormat("Error occured while processing update loop - {0}", ex.ToString());
      }
      finally
      {
        IsUpdateInProgress = false;
      }

    } // DoUpdateLoop

    private void CleanupMediumFolders(Order order)
    {
      // Validate parameters
      //
      if (order == null)
      {
        throw new ArgumentNullException("order");
      }

      // Load mediums if required
      //
      if (!order.Mediums.IsLoaded)
      {
        order.Mediums.Load();
      }

      // Delete medias
      //
      foreach (Medium medium in order.Mediums)
      {
        if (Directory.Exists(order.MediaImageDirectory))
        {
          try
          {
            Directory.Delete(order.MediaImageDirectory, true);
          }
          catch 
          { 
          }
        }
        Logger.DebugFormat("Medium-Folder '{0}' deleted.", order.MediaImageDirectory);
      }
    } // CleanupMediumFolders

    private void CleanupStoredSops(Order order)
    {
      // Validate parameters
      //
      if (order == null)
      {
        throw new ArgumentNullException("order");
      }
      if (String.IsNullOrEmpty(order.ReceivedDataDirectory))
      {
        return;
      }

      // Delete SOP directory
      //
      if (Directory.Exists(order.ReceivedDataDirectory))
      {
        try
        {
          Directory.Delete(order.ReceivedDataDirectory, true);
          Logger.DebugFormat("Deleted all Sop's from '{0}'.", order.ReceivedDataDirectory);
        }
        catch (Exception ex)
        {
          Logger.ErrorFormat(
            "Failed to delete all Sop's from '{0}' - {1}", 
            order.ReceivedDataDirectory,
            ex.Message);
        }
      }
    } // CleanupStoredSops

    private void DeleteSopInstancesInDb(Order order)
    {
      // Validate parameters
      //
      if (order == null)
      {
        throw new ArgumentNullException("order");
      }

      // Delete records in database
      //
      try
      {
        ExecuteNativeSql(@"DELETE from SopInstance WHERE OrderId = " + order.OrderId);
        Logger.Debug("SopInstance records of order removed from database.");
      }
      catch (Exception ex)
      {
        Logger.Error("Failed to remove SopInstance records of order from database.", ex);
      }
    } // DeleteSopInstancesInDb

    private void RecoverBackupOrder(Order order)
    {
    } // RecoverBackupOrder

    private void RecoverPatientAndCollectionOrder(Order order)
    {
      // Validate parameters
      //
      if (order == null)
      {
        throw new ArgumentNullException("order");
      }

      // Abort
      //
      if ((order.State == OrderState.Aborting) ||
          (order.State == OrderState.AbortingFromPause))
      {
        Logger.Info("Order was scheduled for abort. Will be rescheduled for abort.");
        order.Operation = Operation.Abortable;
        Database.SaveChanges();
        return;
      }

      // Recover
      //
      switch (order.Operation)
      {
        case Operation.Idle:
          {
            order.State = OrderState.Aborted;
            Database.SaveChanges();
          } break;  
        // Recover: CollectingData
        //
        case Operation.CollectingData:
          {
            Logger.Info("Interrupted while collection DICOM-Data - Order scheduled for abort.");
            order.StateOrd = 110; // abort immidietely
            Database.SaveChanges();
          }
          break;

        // Recover: PackagingData, DataPracked, CompilingMediaContent, MediaContentCompiled, EncryptingMediaContent, MediaContentEncrypted, CreatingLabel, LabelCreated
        //
        case Operation.PackagingData:
        case Operation.DataPackaged:
        case Operation.CompilingMediaContent:
        case Operation.MediaContentCompiled:
        case Operation.EncryptingMediaContent:
        case Operation.MediaContentEncrypted:
        case Operation.CreatingLabel:
        case Operation.LabelCreated:
          {
            Logger.Info("Interrupted while preparing Data to burn media - data will be prepared again.");
            this.CleanupMediumFolders(order);
            foreach (Medium medium in order.Mediums.ToList())
            {
              Database.DeleteObject(medium);
            }
            order.Operation = Operation.DataCollected;
            order.LastModifiedDate = DateTime.Now;
            Database.SaveChanges();
          }
          break;

        // Recover: ProcessingByBurnDevice
        //
        case Operation.ProcessingByBurnDevice:
          {
            Logger.Info("Interrupted while burning media - Order can be restarted by user.");
            Database.SaveChanges();
          }
          break;

        // Finished: OrderState.Aborting
        //
        case Operation.Abortable:
          {
            Logger.Info("Order was scheduled to abort - rescheduled for abort");
          }
          break;

        case Operation.DataCollected:
        case Operation.ReadyToBurn:
        case Operation.ProcessedByBurnDevice:
        case Operation.SuccessfullyCompleted:
          {
            // nothing to do
          }
          break;
      }
    } // RecoverPatientAndCollectionOrder

    public void RecoverOrders()
    {
      // Enter sync area
      //
      lock (Database.SyncRoot)
      {
        var orders = CachedOrders.Where(o => (o.State != OrderState.Aborted) && (o.State != OrderState.SuccessfullyCompleted)).ToList();
        foreach (Order order in orders)
        {
          // Invalid => skip
          //
          if (order.MediumType == null)
          {
            continue;
          }

          // Recover as need arises
          //
          try
          {
            if (order.MediumType.IsBackupMedium)
            {
              this.RecoverBackupOrder(order);
            }
            else if (order.MediumType.IsPatientMedium || order.MediumType.IsCollectionMedium)
            {
              this.RecoverPatientAndCollectionOrder(order);
            }
          }
          catch (Exception ex)
          {
            // In case of error: Just log but don't stop here
            Logger.ErrorFormat("Failed to recover. State = {0}  Operation = {1} - {2}", order.State, order.Operation, ex.Message);
          }

        } // foreach (Order order in orders)

      } // lock

    } // RecoverOrders

    /// <summary>
    /// Executed the specified sql in the context of the current database.
    /// </summary>
    /// <param name="sql">The sql.</param>
    private void ExecuteNativeSql(string sql)
    {
      // Enter synchronized area
      //
      lock (Database.SyncRoot)
      {
        // Open connection
        //
        EntityConnection entityConnection = (EntityConnection)Database.Connection;
        DbConnection connection = entityConnection.StoreConnection;
        ConnectionState initialState = connection.State;
        try
        {
          if (initialState != ConnectionState.Open)
          {
            connection.Open();
          }

          // Create command and execute
          //
          using (DbCommand command = connection.CreateCommand())
          {
            command.CommandText = sql;
            command.ExecuteNonQuery();
          }
        }

        finally
        {
          // Close connection
          //
          if (initialState != ConnectionState.Open)
          {
            connection.Close();
          }
        } // try/finally

      } // lock
    } // ExecuteNativeSql

  } // OrderManager
}
