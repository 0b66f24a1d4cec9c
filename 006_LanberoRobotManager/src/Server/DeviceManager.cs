/*
 * Keeps an in-memory list of robot device models and their bins in step with the database and with
 * the models reported by a robot device driver. Initialize loads the stored devices and bins into
 * observable collections and merges the driver's model descriptions into the database. The merge
 * adds, updates, hides and deletes entries, and bins are matched per device by bin number.
 * Initialize then rebuilds the collections and makes the selected device current. Setting
 * CurrentDevice stores the chosen device id as a named value, under the lock on the database's
 * SyncRoot.
 */
using System;
using System.Linq;
using System.Windows;
using log4net;
using ClearCanvas.Dicom;
using System.Collections.ObjectModel;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotDevice;

namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Device manager, used to maintain Server and DB state in sync regarding devices.
    /// </summary>
    public class DeviceManager
    {
        #region Fields

        /// <summary>
        /// Backing field for CurrentDevice; the setter is where its checks and the database write
        /// happen.
        /// </summary>
        private Device _CurrentDevice;

        #endregion

        #region Ctor

        /// <summary>
        /// The collections start empty and are filled only by Initialize.
        /// </summary>
        public DeviceManager(RobotManagerEntities dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            Database = dataSource;
            Devices = new ObservableCollection<Device>();
            DeviceBins = new ObservableCollection<DeviceBin>();
        }
		#endregion

        #region Private Incidators

        /// <summary>
        /// Shared by every method here; the CurrentDevice setter also locks on its SyncRoot.
        /// </summary>
        private RobotManagerEntities Database { get; set; }

        #endregion

        #region Private Functions

        /// <summary>
        /// Appends only entities not already in the collections and never removes any, so a second
        /// call does not duplicate entries. Include loads each device's bins, and each bin's device
        /// and media size type, in the same query.
        /// </summary>
        private void RefreshDevices()
        {
            var DevicesList = Database.Devices.Include(d => d.DeviceBins).ToList();
            foreach (Device d in DevicesList.Where(d => !Devices.Contains(d)))
            {
                Devices.Add(d);
            }

            var DeviceBinsList = Database.DeviceBins.Include(d => d.Device).Include(d => d.LoadedMediaSizeType).ToList();
            foreach (DeviceBin b in DeviceBinsList.Where(b => !DeviceBins.Contains(b)))
            {
                DeviceBins.Add(b);
            }

            // Clean up
            Database.SaveChanges();
        }

        #region Bin Synchronization

        /// <summary>
        /// Splits bins by BinNumber into add, update and delete sets. Example: a device stores bins
        /// 1, 2 and 3 and the description lists 2, 3 and 4, so bin 4 is added, 2 and 3 are updated,
        /// and 1 is deleted.
        /// </summary>
        private void SynchronizeBinDescriptions(Device device, RobotModelDescription modelDescriptor)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (modelDescriptor == null)
            {
                throw new ArgumentNullException("modelDescriptor");
            }

            // The lists are built with ToList before any change, so adding or deleting bins does
            // not alter the sets being looped over.
            var BinsToAdd = (from b in modelDescriptor.Bins where !device.DeviceBins.Any(db => db.BinNumber == b.BinNumber) select b).ToList();
            var BinsToUpdate = (from b in modelDescriptor.Bins where device.DeviceBins.Any(db => db.BinNumber == b.BinNumber) select b).ToList();
            var BinsToDelete = (from db in device.DeviceBins where !modelDescriptor.Bins.Any(b => b.BinNumber == db.BinNumber) select db).ToList();

            //
            // Process bins: Add
            //
            MediaSizeType DefaultMediaSizeType = Database.MediaSizeTypes.OrderBy(m => m.SizeInMb).FirstOrDefault();
            foreach (var b in BinsToAdd.OrderBy(b => b.BinNumber))
            {
                DeviceBin db = new DeviceBin();
                db.Device = device;

                db.BinNumber = b.BinNumber;

                // A null description is stored as an empty string.
                db.Description = (b.Description != null) ? b.Description : string.Empty;
                db.IsInput = b.CanActAsInput;
                db.IsOutput = b.CanActAsOutput;
                db.IsCurrentRoleOutput = b.IsCurrentRoleOutput;

                // The default is the media size type with the smallest SizeInMb, or null when none
                // exist.
                db.LoadedMediaSizeType = DefaultMediaSizeType;

                Logger.DebugFormat("Importing new Bin: {0}", db.Description);

                Database.AddToDeviceBins(db);
                // Each new bin is saved on its own. That save also commits a new Device added just
                // before this call.
                Database.SaveChanges();
            }

            //
            // Process bins: Update
            //
            foreach (var binDescription in BinsToUpdate)
            {
                // An update overwrites only the device, number and description. The input/output
                // flags and the loaded media size keep their stored values.
                DeviceBin b = device.DeviceBins.FirstOrDefault(db => db.BinNumber == binDescription.BinNumber);
                if (b != null)
                {
                    b.Device = device;
                    b.BinNumber = binDescription.BinNumber;

                    b.Description = (binDescription.Description != null) ? binDescription.Description : string.Empty;
                }

                else
                {
                    Logger.Error("Bin not found!");
                }
            }

            //
            // Process bins: Delete
            //
            foreach (var db in BinsToDelete)
            {
                Logger.DebugFormat("Removing Bin: {0}", db.Description);
                // This only marks the bin for deletion; the SaveChanges that follows in
                // SynchronizeDeviceModelDescriptions commits it.
                Database.DeleteObject(db);
            }
        }

		#endregion

        #region Synchronization


        /// <summary>
        /// All models from the driver must share one brand type. Devices of other brands are hidden
        /// and deselected. Models are matched case-insensitively on brand and model. Afterwards,
        /// one device of the driver's brand is made selected if none is.
        /// </summary>
        private void SynchronizeDeviceModelDescriptions(IRobotDevice robotDevice)
        {
            if (robotDevice == null)
            {
                // A null driver gives InvalidOperationException rather than ArgumentNullException.
                throw new InvalidOperationException("RobotDevice must be assigned to import DLLDeviceModels.");
            }

            // Distinct compares brand strings case-sensitively, so "Abc" and "ABC" count as two
            // brand types here.
            if (robotDevice.Models.Select(d => d.Brandtype).Distinct().Count() > 1)
            {
                throw new InvalidOperationException("DLL contains Models from multiple BrandTypes.");
            }

            var DevicesToHide = Devices.Where(d => d.Brandtype.ToLower() != robotDevice.BrandType.ToLower());
            foreach (Device dToHide in DevicesToHide)
            {
                dToHide.IsVisible = false;
                dToHide.IsSelected = false;
            }

            var DevicesToSelect = Devices.Where(d => d.Brandtype.ToLower() == robotDevice.BrandType.ToLower());

            //
            // Process device models: Add or update
            //
            foreach (RobotModelDescription modelDescription in robotDevice.Models)
            {
                // Both sides are lower-cased, so a stored "ABC"/"X1" matches a description of
                // "abc"/"x1".
                Device dbModelDescription = Devices.FirstOrDefault(d => d.Brandtype.ToLower() == modelDescription.Brandtype.ToLower() && d.Type.ToLower() == modelDescription.Model.ToLower());
                if (dbModelDescription != null)
                {
                    Logger.DebugFormat("Updating '{1}' - '{0}'", modelDescription.Brandtype, modelDescription.Model);

                    dbModelDescription.Description = (modelDescription.Description != null) ? modelDescription.Description : string.Empty;
                    // Unlike a new device, updated values are stored without trimming.
                    dbModelDescription.Type = modelDescription.Model;
                    dbModelDescription.Image = modelDescription.Image;
                    dbModelDescription.IsVisible = true;

                    SynchronizeBinDescriptions(dbModelDescription, modelDescription);
                }

                else
                {
                    Logger.DebugFormat("Importing new Device Model: {0} {1}", modelDescription.Brandtype, modelDescription.Model);
                    // A new device gets its brand, description and model trimmed, and all of its
                    // bins come from the description.
                    Device dm = new Device();

                    dm.Brandtype = modelDescription.Brandtype.Trim();
                    dm.Description = (modelDescription.Description != null) ? modelDescription.Description.Trim() : string.Empty;
                    dm.Type = modelDescription.Model.Trim();
                    dm.Image = modelDescription.Image;
                    dm.IsVisible = true;

                    Database.AddToDevices(dm);
                    SynchronizeBinDescriptions(dm, modelDescription);
                }
            }

            // Commits the updated and hidden devices and the bins marked for deletion.
            Database.SaveChanges();

            //
            // Process device models: Select
            //

            // Check first, if there is already selected device with same brand type: return
            var currentSelectedDevice = Database.Devices.Where(d => d.Brandtype.ToLower() == robotDevice.BrandType.ToLower()).Where(d=>d.IsSelected).FirstOrDefault();
            // An existing selection for this brand is kept. Otherwise the first device of the
            // brand that the database returns becomes selected.
            if (currentSelectedDevice == null)
            {
                Device dbDeviceModelDescription = Database.Devices.Where(d => d.Brandtype.ToLower() == robotDevice.BrandType.ToLower()).FirstOrDefault();
                if (dbDeviceModelDescription != null)
                {
                    dbDeviceModelDescription.IsSelected = true;
                    Database.SaveChanges();
                }
            }
        }

        #endregion
        
        #endregion

        #region Public Methods

        /// <summary>
        /// The first refresh loads the stored entities that the synchronization matches against.
        /// The collections are then rebuilt so that added devices and bins appear and deleted ones
        /// drop out.
        /// </summary>
        public void Initialize(IRobotDevice robotDevice)
        {
            // Refresh Devices and DeviceBins to get current data
            RefreshDevices();

            SynchronizeDeviceModelDescriptions(robotDevice);

            // The collections are replaced rather than refilled, because RefreshDevices only
            // appends and would keep deleted bins. Handlers bound to the old collections no longer
            // see changes.
            Devices = new ObservableCollection<Device>();
            DeviceBins = new ObservableCollection<DeviceBin>();

            RefreshDevices();
            // With no selected device this assigns null, which the setter rejects when a robot
            // device is available.
            CurrentDevice = Devices.FirstOrDefault(d => d.IsSelected);

            Logger.DebugFormat("DeviceManager: {0} Devices", Devices.Count);
            Logger.DebugFormat("DeviceManager: {0} DeviceBins", DeviceBins.Count);
            Logger.DebugFormat("DeviceManager: CurrentDevice is '{0}'", (CurrentDevice != null) ? CurrentDevice.Type : "<null>");
        }

        public ObservableCollection<Device> Devices { get; private set; }

        public ObservableCollection<DeviceBin> DeviceBins { get; private set; }

        public Device CurrentDevice
        {
            get
            {
                return _CurrentDevice;
            }

            set
            {
                // The null check comes before the equality check, so null is refused even when the
                // current value is already null.
                if (RobotDeviceFactory.IsRobotDeviceAvailable == true && value == null)
                {
                    throw new InvalidOperationException("Cannot set CurrentDevice to null.");
                }
                
                // Assigning the device that is already current does nothing and writes nothing.
                if (value != _CurrentDevice)
                {
                    if (value != null && !Devices.Contains(value))
                    {
                        throw new InvalidOperationException("Device is not contained in Device list.");
                    }

                    _CurrentDevice = value;

                    if (value != null)
                    {
                      // The id is stored as text in the Values row "Device.CurrentDeviceId", which
                      // is created on first use and overwritten afterwards. Assigning null leaves
                      // the stored id as it was.
                      lock (Database.SyncRoot)
                      {
                        var CurrentDeviceIdValue = Database.Values.FirstOrDefault(v => v.Name == "Device.CurrentDeviceId");
                        if (CurrentDeviceIdValue == null)
                        {
                            Database.AddToValues(new Values() { Name = "Device.CurrentDeviceId", Value = value.DeviceId.ToString() });
                            Database.SaveChanges();
                        }
                        else
                        {
                            CurrentDeviceIdValue.Value = value.DeviceId.ToString();
                            Database.SaveChanges();        
                        }
                      }
                    }
                }
            }
        }

        #endregion
        
        #region Logger

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        static private ILog Logger = LogManager.GetLogger(typeof(DeviceManager));
        
        #endregion
    }
}
