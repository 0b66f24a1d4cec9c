/*
 * Hands an order's media to the robot device as burn jobs and keeps each medium's state, progress
 * and error in step with its job afterwards. SubmitBurnJobsToDevice turns each medium into a
 * device job through MediumToDTO, which picks the disc type and the input and output bins from the
 * selected device's bins in the database. It then commits the job and hooks the job's change
 * events to UpdateMediumOfJob, which writes each change to the in-memory medium and to its
 * database row. The other helpers save an order's operation or state in a context of their own, or
 * find, under Database.SyncRoot, the order in CachedOrders that is still collecting data for a
 * client.
 */
namespace Lanbero.RobotManager.Server
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lanbero.Library;
    using Lanbero.RobotDevice;
    using Lanbero.RobotManager.Server.Entities;

    
    public partial class OrderManager
    {
        /// <summary>
        /// forward MediumJobItem to Device MediumJobDTO
        /// </summary>
        /// <param name="medium"></param>
        /// <returns></returns>
        private MediumJobDTO MediumToDTO(Medium medium)
        {
            // The paths and volume id come from the medium; whether the disc is verified comes
            // from its order.
            MediumJobDTO result = new MediumJobDTO();
            result.LabelFilePath   = medium.LabelFilePath;
            result.DataPath        = medium.MediumImagePath;
            result.VolumeId        = medium.VolumeId;
            result.VerifyDisc      = medium.Order.DoVerify;


            // The disc type follows the medium size in MB: 650 and 700 give CDR, 4700 gives DVD,
            // 8500 gives DVD_DL, and anything above 8500 (for example 25000) gives BD. Any other
            // size, such as 2000, sets no DiscType and leaves the value the DTO already has.
            if (medium.MediaSizeType.SizeInMb == 650)
                result.DiscType = RobotDeviceDiscTypes.CDR;

            else if (medium.MediaSizeType.SizeInMb == 700)
                result.DiscType = RobotDeviceDiscTypes.CDR;

            else if (medium.MediaSizeType.SizeInMb == 4700)
                result.DiscType = RobotDeviceDiscTypes.DVD;

            else if (medium.MediaSizeType.SizeInMb == 8500)
                result.DiscType = RobotDeviceDiscTypes.DVD_DL;

            else if (medium.MediaSizeType.SizeInMb > 8500)
                result.DiscType = RobotDeviceDiscTypes.BD;





            #region Set Bin_Where_To

            // Bin_Where_To 
            DeviceBin outputBin = Database.DeviceBins.Where(db => db.IsCurrentRoleOutput == true).Where(db => db.Device.IsSelected).FirstOrDefault();

            // The output bin is the first bin marked as the current output on a selected device.
            // Without one, an error is logged only when the selected devices have more than one
            // bin, so a single-bin device goes on quietly with no Bin_Where_To.
            if (outputBin != null)
                result.Bin_Where_To = outputBin.BinNumber;
            else if (Database.DeviceBins.Count(bin => bin.Device.IsSelected) > 1)
                Logger.ErrorFormat("No output bin found for current Robot Device.");
            #endregion

            #region Set Bin_Where_From

            // Bin_Where_From 
            var inputBins = Database.DeviceBins.Where(db => db.IsCurrentRoleOutput == false).Where(db => db.Device.IsSelected);

            // Counts every bin of the selected devices, input and output alike.
            result.BinCount = Database.DeviceBins.Where(db => db.Device.IsSelected).Count();


            // An empty input list is logged but not fatal; Bin_Where_From then stays as the DTO
            // has it.
            if (!inputBins.Any())
            {
                Logger.ErrorFormat("No input bins found for current Robot Device. Possible reasons are:");
                Logger.ErrorFormat("- No Robot Device selected");
                Logger.ErrorFormat("- No input Bin defined for current device");

            }


            // ToUpper makes the brand match case-insensitive, and GetInstance creates the device
            // if it does not exist yet. Single print holds only when there is an output bin that
            // is not also an input bin. mediumTypeCount is the number of distinct sizes loaded
            // across the input bins; two bins both loaded with 700 MB give 1.
            bool isPrimeraBravo    = RobotDeviceFactory.GetInstance().BrandType.ToUpper().Contains("PRIMERA");
            bool isModeSinglePrint = outputBin == null ? false : !outputBin.IsInput;
            int mediumTypeCount    = inputBins.Select(db => db.LoadedMediaSizeType.SizeInMb).Distinct().Count();


            // Primera Bravo-Jobs sollen immer aus BIN 0 gezogen werden, sofern ALLE Input-Bins die gleiche MediaSizeType geladen haben
            // --> für den Betrieb der "Print"-Ausgabe unabdingbar!!!
            // Dazu "gewinnt" die aktuelle MediaSizeType im Auftrag nicht!
            if (isPrimeraBravo && isModeSinglePrint && mediumTypeCount == 1)
            {
                // In this branch bin 0 is requested instead of the matching bin's own number, but
                // only when some input bin actually holds the medium's size. Otherwise an error is
                // logged and the field is left unset.
                var input = inputBins.Where(db => db.LoadedMediaSizeType.MediumSizeTypeId == medium.MediaSizeType.MediumSizeTypeId).FirstOrDefault();

                if (input != null)
                {
                    result.Bin_Where_From = 0;
                    Logger.DebugFormat("All input bins are loaded with media type '{0}' - bin #0 will be requestet from robot device.", medium.MediaSizeType.Description);
                }
                else
                {
                    Logger.ErrorFormat("No input bin loaded with requested media type '{0}' - default will be used.", medium.MediaSizeType.Description);

                }


            }
            // alle anderen Fälle
            else
            {
                // Takes the first input bin loaded with the medium's size and uses its number.
                var input = inputBins.Where(db => db.LoadedMediaSizeType.MediumSizeTypeId == medium.MediaSizeType.MediumSizeTypeId).FirstOrDefault();


                if (input != null)
                    result.Bin_Where_From = input.BinNumber;
                else
                    Logger.ErrorFormat("No input bin loaded with requested media type '{0}' - default will be used.", medium.MediaSizeType.Description);

            }
            #endregion


            return result;
        }

        #region public void SubmitBurnJobsToDevice(Order order)

        #region comments
        /// <summary>
        /// Submit Bunning Jobs of given Order to the RobotDevice.
        /// </summary>
        /// <param name="order"></param>
        #endregion

        public void SubmitBurnJobsToDevice(Order order)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            

             // Shared by every event handler attached in this call, and keyed by the job info, so
             // that a handler can find its medium from the event's sender.
             Dictionary<MediumJobInfoBase, Medium> jobinfoToMediumMap = new Dictionary<MediumJobInfoBase, Medium>();

            foreach (var medium in order.Mediums)
            {
                // Loads the references that MediumToDTO and the log lines read, if they are not
                // loaded yet.
                if (!medium.MediaSizeTypeReference.IsLoaded)
                    medium.MediaSizeTypeReference.Load();

                if (!medium.MediaSizeType.DeviceBins.IsLoaded)
                    medium.MediaSizeType.DeviceBins.Load();            

                // This is the single device from the factory, the same one on every pass.
                IRobotDevice device            = RobotDeviceFactory.GetInstance();
                MediumJobDTO deviceJob = MediumToDTO(medium);


                Logger.DebugFormat("Selected as input bin: {0} - requested media type is '{1}'", deviceJob.Bin_Where_From.ToString(), medium.MediaSizeType.Description);
                Logger.DebugFormat("Selected as output bin: {0}",                                deviceJob.Bin_Where_To.ToString()); 

                try
                {
                    // If the commit or the map insert throws (Add throws on a job info that is
                    // already a key), the failure is logged and this medium gets no handlers. The
                    // remaining media are still submitted.
                    medium.MediumJobInfo = device.CommitMediumJob(deviceJob);
                    jobinfoToMediumMap.Add(medium.MediumJobInfo, medium);
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to commit job to burn device.", ex);
                    continue;
                }



                    // Handlers are attached only after a successful commit. A status change sets
                    // both the numeric StateOrd and the State enum.
                    medium.MediumJobInfo.StatusChanged += delegate(object from, NewOldValueEventArgs<MediumJobStatusCodes> aargs)
                    {
                        UpdateMediumOfJob(jobinfoToMediumMap, from, "state", aargs.NewValue, m => { m.StateOrd = (int)aargs.NewValue; m.State = aargs.NewValue; });
                    };

                    medium.MediumJobInfo.ProgressChanged += delegate(object from, NewOldValueEventArgs<int> aargs)
                    {
                        UpdateMediumOfJob(jobinfoToMediumMap, from, "progress", aargs.NewValue, m => m.Progress = aargs.NewValue);
                    };

                    medium.MediumJobInfo.ErrorStringChanged += delegate(object from, NewOldValueEventArgs<string> aargs)
                    {
                        UpdateMediumOfJob(jobinfoToMediumMap, from, "error", aargs.NewValue, m => m.ErrorString = aargs.NewValue);
                    };

 
            }
        }
        #endregion


        /// <summary>
        /// Applies a change of a burn job to the medium of the job and saves it to the database.
        /// </summary>
        private static void UpdateMediumOfJob(Dictionary<MediumJobInfoBase, Medium> jobinfoToMediumMap, object jobInfo, string what, object newValue, Action<Medium> apply)
        {
            Medium originalMedium;
            // The in-memory medium is changed first, so it shows the new value even when the
            // database save below fails.
            if (jobinfoToMediumMap.TryGetValue(jobInfo as MediumJobInfoBase, out originalMedium))
            {
                apply(originalMedium);
                originalMedium.LastModifiedDate = DateTime.Now;
                // Each change opens its own context, so the save does not go through the Database
                // context that the other methods share.
                using (RobotManagerEntities context = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
                {
                    try
                    {
                        // The row is read again by MediumId and the same change is applied to it.
                        // A missing row saves nothing and logs nothing.
                        Medium storedMedium = context.Mediums.FirstOrDefault(m => m.MediumId == originalMedium.MediumId);
                        if (storedMedium != null)
                        {
                            apply(storedMedium);
                            storedMedium.LastModifiedDate = DateTime.Now;
                            context.SaveChanges();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is logged with the volume id, the kind of change and its
                        // value, and is not rethrown.
                        Logger.ErrorFormat("{0} failed to save {1} '{2}' to database - {3}", originalMedium.VolumeId, what, newValue, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Opens its own context; an order id with no row is ignored.
        /// </summary>
        private static void SaveCurrentOperationToDB( int orderId, Operation operation)
        {
            using (RobotManagerEntities _database = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                Order _o = _database.Orders.FirstOrDefault(o => o.OrderId == orderId);

                if (_o != null)
                {
                    _o.Operation        = operation;
                    _o.LastModifiedDate = DateTime.Now;
                    _database.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Opens its own context like SaveCurrentOperationToDB; an unknown order id changes
        /// nothing.
        /// </summary>
        private static void SaveOrderStateToDB(int orderId, OrderState state)
        {
            using (RobotManagerEntities _database = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                Order _o = _database.Orders.FirstOrDefault(o => o.OrderId == orderId);

                if (_o != null)
                {
                    _o.State            = state;
                    _o.LastModifiedDate = DateTime.Now;
                    _database.SaveChanges();
                }
            }
        }

        #region private Order GetActivePatientMediumOrder(Client client, string patientName, string patientId)
        private Order GetActivePatientMediumOrder(Client client, string patientName, string patientId)
        {
            
            // The lock covers both the Values lookup and the walk over CachedOrders.
            lock (Database.SyncRoot)
            {

                string identifyBy = string.Empty;

                // The IdentifyClientBy setting is read at most once every 10 seconds. Calls at 0 s
                // and 8 s share one read; a call at 11 s reads it again. A missing setting counts
                // as "1".
                if (lastIdentifyByUpdateAt == null || (DateTime.Now - lastIdentifyByUpdateAt.Value).TotalSeconds > 10)
                {
                    lastIdentifyByUpdateAt = DateTime.Now;
                    // Both sides are lowercased, so the setting's name matches whatever its case.
                    Values value = Database.Values.FirstOrDefault(v => v.Name.ToLower()
                                                                     == "IdentifyClientBy".ToLower());
              
                    identifyBy = (value != null) ? value.Value : "1";
                    lastIdentifyBy = identifyBy;
                }
                else
                {
                    identifyBy = lastIdentifyBy;
                }

 
                // The copy is reversed, so FirstOrDefault returns the last matching order in
                // CachedOrders order.
                List<Order> _orders = CachedOrders.ToList();
                _orders.Reverse();
                // A value other than "2" or "3" falls through to the default and matches the way
                // "1" does.
                switch (identifyBy)
                {
                    case "2": // "client-id, patient-id"
                        {
                            return _orders.Where(o => o.Client.ClientId == client.ClientId)
                                                                .Where(o => o.MediumType.IsPatientMedium)
                                                                .Where(o => o.Operation == Operation.CollectingData)
                                                                .Where(o => o.PatientId == patientId)
                                                                .FirstOrDefault();
                        }
                    case "3": // "client-id, patient-name, patient-id" 
                        {
                             return _orders.Where(o => o.Client.ClientId == client.ClientId)
                                                                .Where(o => o.MediumType.IsPatientMedium)
                                                                .Where(o => o.Operation == Operation.CollectingData)
                                                                .Where(o => o.GetNameOfFirstPatient() == patientName)
                                                                .Where(o => o.PatientId == patientId)
                                                                .FirstOrDefault();
                        }
                    case "1": // "client-id, patient-name"
                    default:
                        {
                            return _orders.Where(o => o.Client.ClientId == client.ClientId)
                                                              .Where(o => o.MediumType.IsPatientMedium)
                                                              .Where(o => o.Operation == Operation.CollectingData)
                                                              .Where(o => o.GetNameOfFirstPatient() == patientName)
                                                              .FirstOrDefault();
                        }
                }

              
            }
        }
        #endregion
        /// <summary>
        /// Matches the client's collection medium type by id and returns the first hit in cache
        /// order; the list is not reversed here.
        /// </summary>
        private Order GetActiveCollectionMediumOrder(Client client)
        {
            lock (Database.SyncRoot)
            {
                return CachedOrders.Where(o => o.Client.ClientId == client.ClientId)
                                                  .Where(o => o.MediumType.MediumTypeId == ClientManager.CollectionMediumType.MediumTypeId)
                                                  .Where(o => o.Operation == Operation.CollectingData)
                                                  .FirstOrDefault();
            }
        }
        /// <summary>
        /// Works like GetActiveCollectionMediumOrder, with the backup medium type instead.
        /// </summary>
        private Order GetActiveBackupMediumOrder(Client client)
        {
            lock (Database.SyncRoot)
            {
                return CachedOrders.Where(o => o.Client.ClientId == client.ClientId)
                                                  .Where(o => o.MediumType.MediumTypeId == ClientManager.BackupMediumType.MediumTypeId)
                                                  .Where(o => o.Operation == Operation.CollectingData)
                                                  .FirstOrDefault();
            }
        }

    }
}
