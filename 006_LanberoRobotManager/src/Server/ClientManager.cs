/*
 * Keeps in-memory observable caches of clients, AE titles, port mappings, media size types, medium
 * types and cover formats, all read from one shared entity context. Each Reload method queries
 * under the context's SyncRoot lock and appends only entities the cache does not already contain;
 * the shown code never removes entries. Client, AE title and port mapping reloads are throttled by
 * timestamps, so calls that come too soon return without touching the database. ReloadAll runs
 * every reload and then picks the patient, collection and backup medium types from the loaded
 * MediumTypes. The lookup methods read these caches, and GetOrCreateAETitle inserts a new AE title
 * through a separate context when no cached one matches.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Threading;
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.Server
{
  /// <summary>
  /// This class provides methods to manage the data between the UI and the database.
  /// As the data is hold and displayed in the UI we need to ensure that no data is lost by refreshing data from database.
  /// </summary>
  public class ClientManager : ModelBase
  {

    private const int UpdateIntervalInSecs = 3;

    private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(ClientManager));

    /// <summary>
    /// Shared context; every query in this class runs while holding its SyncRoot monitor.
    /// </summary>
    private RobotManagerEntities Database { get; set; }

    /// <summary>
    /// Time of the last AE title load; it also serves as the modified-since bound for the next
    /// incremental query.
    /// </summary>
    private DateTime LastAETitleUpdate { get; set; }

    private DateTime LastClientsUpdate { get; set; }

    private DateTime LastPortmappingsUpdate { get; set; }

    public ClientManager(RobotManagerEntities database)
    {
      if(database == null)
      {
        throw new ArgumentNullException("database");
      }
      Database = database;
      Clients = new ObservableCollection<Client>();
      CachedAETitles = new ObservableCollection<AETitle>();
      PortMappings = new ObservableCollection<PortMapping>();
      MediaSizeTypes = new ObservableCollection<MediaSizeType>();
      MediumTypes = new ObservableCollection<MediumType>();
      CoverFormats = new ObservableCollection<CoverFormat>();
      // Starting from the minimum makes the first call to each throttled reload pass its interval
      // check, and makes the first AE title query load every row.
      LastAETitleUpdate = SQLDateTimeValues.MinValue;
      LastClientsUpdate = SQLDateTimeValues.MinValue;
      LastPortmappingsUpdate = SQLDateTimeValues.MinValue;
    }


    public void ReloadClients()
    {
      // Throttle: if clients last loaded at time t, a call at t+5 s returns without querying and
      // one at t+11 s reloads.
      if(DateTime.Now > LastClientsUpdate.AddSeconds(10))
      {
        // Waits at most 50 ms for the context; if it is busy the reload is skipped and
        // LastClientsUpdate stays unchanged, so the next call retries.
        if(!Monitor.TryEnter(Database.SyncRoot,50))
        {
          return;
        }
        // OverwriteChanges refreshes already-tracked entities with the stored values, so cached
        // Client objects get updated in place even though they are not added again.
        Database.Clients.MergeOption = MergeOption.OverwriteChanges;
        Database.CoverFormats.MergeOption = MergeOption.OverwriteChanges;
        Database.MediaSizeTypes.MergeOption = MergeOption.OverwriteChanges;
        try
        {
          //Select all entities
          var newClients = Database.Clients.ToList();
    
          //add new clients to cache
          var addedClients = newClients.Where(c => !Clients.Contains(c));
          // Only clients not yet in the cache get their references loaded and are appended.
          foreach(var c in addedClients)
          {
            c.BackupMediumCoverReference.Load();
            c.BackupMediumSizeTypeReference.Load();
            c.BackupMediumCoverReference.Load();
            c.BackupMediumSizeTypeReference.Load();
            Clients.Add(c);
          }
          // Set only after a successful load; if the query throws, the old time remains and the
          // next call retries.
          LastClientsUpdate = DateTime.Now;
        }
        finally
        {
          Monitor.Exit(Database.SyncRoot);
        }
      }
    }

    public void ReloadAETitles()
    {
      if(DateTime.Now > LastAETitleUpdate.AddSeconds(1))
      {
        if(!Monitor.TryEnter(Database.SyncRoot,50))
        {
          return;
        }
        try
        {
          // After the first call this fetches only rows whose LastModifiedDate is newer than the
          // last load; changed rows already cached are refreshed through OverwriteChanges and not
          // added twice.
          Database.AETitles.MergeOption = MergeOption.OverwriteChanges;
          //Select changed entities
          var newAETitles =
            Database
              .AETitles
              .Include(ae => ae.Client).Where(
                ae => (LastAETitleUpdate == SQLDateTimeValues.MinValue || ae.LastModifiedDate > LastAETitleUpdate))
              .OrderBy(ae => ae.AETitleId).ToList();
          //add new AE-Titles to cache
          var addedAEs = newAETitles.Where(ae => !CachedAETitles.Contains(ae)).ToList();
          // The new entries are materialised with ToList before adding, so the Contains check is
          // finished before CachedAETitles changes.
          addedAEs.ForEach(ae => CachedAETitles.Add(ae));
          LastAETitleUpdate = DateTime.Now;
        }
        finally
        {
          Monitor.Exit(Database.SyncRoot);
        }
      }
    }
    public void ReloadPortMappings()
    {
      if(DateTime.Now > LastPortmappingsUpdate.AddSeconds(1))
      {
        // Unlike the client and AE title reloads, this blocks until the context is free.
        lock(Database.SyncRoot)
        {
          //Select all entities
          var newPMs =
            Database.PortMappings.Include(pm => pm.MediumType).OrderBy(pm => pm.PortMappingId).ToList();
          //add new port mappings to cache
          var addedPMs = newPMs.Where(pm => !PortMappings.Contains(pm));
          foreach(var pm in addedPMs)
          {
            PortMappings.Add(pm);
          }

          // Walks all mappings, not just new ones, in PortMappingId order, so the last flagged
          // mapping wins: patient mappings with ids 1 and 2 on ports 4000 and 4001 give
          // PatientMediumPort 4001. A flag with no mapping leaves the previous value.
          foreach(var pm in newPMs)
          {
            if(pm.MediumType.IsPatientMedium)
            {
              PatientMediumPort = pm.Port;
            }
            if(pm.MediumType.IsCollectionMedium)
            {
              CollectionMediumPort = pm.Port;
            }
            if(pm.MediumType.IsBackupMedium)
            {
              BackupMediumPort = pm.Port;
            }
          }
          LastPortmappingsUpdate = DateTime.Now;
        }
      }
    }
    public void ReloadMediaSizeTypes()
    {
      // Not throttled; queries the database on every call.
      lock(Database.SyncRoot)
      {
        //Select all entities
        var newMTs = Database.MediaSizeTypes.OrderBy(mst => mst.MediumSizeTypeId).ToList();
        //add new media size types to cache
        var addedMTs = newMTs.Where(mst => !MediaSizeTypes.Contains(mst));
        foreach(var mst in addedMTs)
        {
          MediaSizeTypes.Add(mst);
        }
      }
    }
    public void ReloadMediumTypes()
    {
      lock(Database.SyncRoot)
      {
        //Select all entities
        var newMTs = Database.MediumTypes.OrderBy(mt => mt.MediumTypeId).ToList();
        //add new medium types to cache
        var addedMTs = newMTs.Where(mt => !MediumTypes.Contains(mt));
        foreach(var mt in addedMTs)
        {
          MediumTypes.Add(mt);
        }
      }
    }
    public void ReloadCoverFormats()
    {
      lock(Database.SyncRoot)
      {
        //Select all entities
        var newCFs = Database.CoverFormats.OrderBy(cf => cf.CoverFormatId).ToList();
        //add new cover formats to cache
        var addedCFs = newCFs.Where(cf => !CoverFormats.Contains(cf));
        foreach(var cf in addedCFs)
        {
          CoverFormats.Add(cf);
        }
      }
    }

    /// <summary>
    /// The reloads run first so MediumTypes is filled before the medium types are picked; a client
    /// reload may still be skipped by its throttle or a busy context.
    /// </summary>
    public void ReloadAll()
    {
      ReloadClients();
      ReloadAETitles();
      ReloadPortMappings();
      ReloadMediaSizeTypes();
      ReloadMediumTypes();
      ReloadCoverFormats();
      Logger.DebugFormat("Clientmanager: {0} Clients", this.Clients.Count);
      Logger.DebugFormat("Clientmanager: {0} AE Entities", this.CachedAETitles.Count);
      Logger.DebugFormat("Clientmanager: {0} Covers ", this.CoverFormats.Count);
      // Null when no loaded medium type carries the flag; with several, the first in cache order
      // is used.
      this.PatientMediumType = this.MediumTypes.FirstOrDefault(mt => mt.IsPatientMedium);
      this.CollectionMediumType = this.MediumTypes.FirstOrDefault(mt => mt.IsCollectionMedium);
      this.BackupMediumType = this.MediumTypes.FirstOrDefault(mt => mt.IsBackupMedium);
    }

    /// <summary>
    /// Reads only the cached mappings, so ReloadPortMappings or ReloadAll must have run first;
    /// returns null when no mapping has the port.
    /// </summary>
    public MediumType ResolvePort(int port)
    {
      MediumType result;
      lock(Database.SyncRoot)
      {
        //return null if no port mapping exists.
        result = PortMappings.Where(p => p.Port == port).Select(p => p.MediumType).FirstOrDefault();
      }
      return result;
    }

    public AETitle GetOrCreateAETitle(string aeTitleText)
    {
      if(string.IsNullOrEmpty(aeTitleText))
      {
        throw new ArgumentException("AETitle ist empty or not defined.");
      }
      // Serialises callers so two threads asking for the same unknown text cannot both insert it;
      // this monitor is taken before SyncRoot.
      System.Threading.Monitor.Enter(CachedAETitles);
      try
      {
        ReloadAETitles();
        // Exact, case-sensitive match against the cache, which may be stale if ReloadAETitles was
        // throttled or skipped.
        var targetAETitle = CachedAETitles.Where(ae => ae.AETitleText == aeTitleText)
          .FirstOrDefault();
        if(targetAETitle != null)
        {
          return targetAETitle;
        }
        //create new AETitle
        using(var db = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
        {
          // Defaults come from the super client's settings, falling back to the first row of the
          // table; with neither, creation fails.
          var defaultCover = db.Clients.Where(c => c.IsSuperClient).Select(c => c.MediumCover).FirstOrDefault();
          if(defaultCover == null)
          {
            defaultCover = db.CoverFormats.FirstOrDefault();
          }
          if(defaultCover == null)
          {
            throw new Exception("No Covers defined.");
          }
          var defaultPrintoutLabel = db.Clients.Where(c => c.IsSuperClient).Select(c => c.MediumPasswordPrintoutLabel).FirstOrDefault();
          if (defaultPrintoutLabel == null)
          {
            defaultPrintoutLabel = db.PasswordPrintoutLabels.FirstOrDefault();
          }
          if (defaultPrintoutLabel == null)
          {
            throw new Exception("No PasswordPrintout-Covers defined.");
          }
          var defaultSizeType = db.Clients.Where(c => c.IsSuperClient).Select(c => c.MediumSizeType).FirstOrDefault();
          if(defaultSizeType == null)
          {
            // The fallback size type is the one with the smallest SizeInMb.
            defaultSizeType = db.MediaSizeTypes.OrderBy(m => m.SizeInMb).FirstOrDefault();
          }
          if(defaultSizeType == null)
          {
            throw new Exception("No MediaSizeTypes defined.");
          }

          // The new title has no client and uses the same cover, label and size type for patient
          // and collection media, a 30 s timeout, priority 2, and no verification or encryption.
          var newAETitle = new AETitle
                                      {
                                        AETitleText = aeTitleText,
                                        Description = "This AETitle was automatically created.",
                                        Client = null,
                                        CollectionMediumCover = defaultCover,
                                        CollectionMediumPasswordPrintoutLabel = defaultPrintoutLabel,
                                        CollectionMediumSizeType = defaultSizeType,
                                        CollectionMediumTimeoutSecs = 30,
                                        CollectionMediumPriority = 2,
                                        CollectionMediumUseLarger = false,
                                        DoCollectionMediumVerify = false,
                                        DoPatientMediumVerify = false,
                                        IsCollectionMediumEncrypted = false,
                                        IsPatientMediumEncrypted = false,
                                        PatientMediumCover = defaultCover,
                                        PatientMediumSizeType = defaultSizeType,
                                        PatientMediumPasswordPrintoutLabel = defaultPrintoutLabel,
                                        PatientMediumTimeoutSecs = 30,
                                        PatientMediumPriority = 2,
                                        PatientMediumUseLarger = false
                                      };
          db.AddToAETitles(newAETitle);
          // Saved through the short-lived context, so the shared context does not track the new
          // row until it is read back below.
          db.SaveChanges();
          //merge changes to our synchronized database
          lock(Database.SyncRoot)
          {
            // Reading by the generated id attaches the entity to the shared context before it is
            // cached; null is returned if the row cannot be read.
            var read = Database.AETitles.FirstOrDefault(ae => ae.AETitleId == newAETitle.AETitleId);
            if(read != null)
            {
              CachedAETitles.Add(read);
            }
            return read;
          }
        }
      }
      finally
      {
        // Released in finally so a thrown exception does not leave other callers blocked.
        System.Threading.Monitor.Exit(CachedAETitles);
      }
    }

    public Client ResolveClientByRefPhysician(string refPhysician, out ClientSource clientSource)
    {
      Client result;
      lock(Database.SyncRoot)
      {
        // Monitor locks are re-entrant, so the TryEnter inside ReloadClients succeeds while this
        // lock is held.
        ReloadClients();
        var superClient = SuperClient;
        if(superClient == null)
        {
          // Without a flagged super client, the first cached client serves as the default.
          superClient = Clients.FirstOrDefault();
        }
        // refPhysician must be non-null; an input that is empty after trimming selects the default
        // client.
        refPhysician = refPhysician.Trim();
        if(string.IsNullOrEmpty(refPhysician))
        {
          if(superClient != null)
          {
            clientSource = ClientSource.DefaultClient;
            return superClient;

          }
          else
          {
            throw new Exception("No Client could be found.");
          }

        }
        // Case-insensitive prefix match against the trimmed stored name: input "abc" matches "ABC
        // Clinic"; the first match in cache order wins.
        var foundClient = Clients.FirstOrDefault(
          c => c.ReferringPhysician.ToLower().Trim().StartsWith(refPhysician.ToLower()));
        if(foundClient != null)
        {
          clientSource = ClientSource.ReferringPhysician;
          return foundClient;
        }
        if(superClient != null)
        {
          clientSource = ClientSource.DefaultClient;
          return superClient;
        }
        else
        {
          throw new Exception("No Client could be found.");
        }

      }
    }






    public Entities.MediumType PatientMediumType { get; private set; }

    public Entities.MediumType CollectionMediumType { get; private set; }

    public Entities.MediumType BackupMediumType { get; private set; }

    public ObservableCollection<AETitle> CachedAETitles { get; private set; }

    public ObservableCollection<PortMapping> PortMappings { get; private set; }

    public ObservableCollection<MediaSizeType> MediaSizeTypes { get; private set; }

    public ObservableCollection<MediumType> MediumTypes { get; private set; }

    public ObservableCollection<Client> Clients { get; private set; }

    public ObservableCollection<CoverFormat> CoverFormats { get; private set; }

    /// <summary>
    /// Computed from the cache on each access; null if no client is flagged, the first one if
    /// several are.
    /// </summary>
    public Client SuperClient
    {
      get
      {
        return Clients.FirstOrDefault(c => c.IsSuperClient);
      }
    }

    /// <summary>
    /// Zero until ReloadPortMappings finds a mapping for a patient medium type.
    /// </summary>
    public int PatientMediumPort { get; private set; }

    public int CollectionMediumPort { get; private set; }

    public int BackupMediumPort { get; private set; }
  }
}
