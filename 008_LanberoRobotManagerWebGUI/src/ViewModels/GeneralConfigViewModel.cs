/*
 * Edits general server settings: the administrator password, how clients are identified, the ports
 * for patient, collection and backup media, the label template folder and the date format. It
 * works through the remote data context inherited from DataServiceBasedViewModel. A refresh sends
 * one batch of queries, and OnResponseReceived copies the results into the local collections and
 * then into the bound properties. Property setters write back into the tracked PortMapping and
 * Values entities or through RemoteDatabase.SetValue, so SaveChanges sends them together with the
 * shared EnvironmentViewModel's changes. Before a refresh fills the collections, port setters only
 * change their backing fields.
 */
using log4net;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class GeneralConfigViewModel : DataServiceBasedViewModel<RobotManagerEntities>
    {
        #region Local Data

        /// <summary>
        /// Tracked collections attached to RemoteDatabase, filled by AddNewItemsToList as responses
        /// arrive; edits to their entities are what SaveChanges sends to the server.
        /// </summary>
        private DataServiceCollection<PortMapping> PortMappings { get; set; }
        private DataServiceCollection<Values> Values { get; set; }

        /// <summary>
        /// Used to record a failed database reset.
        /// </summary>
        private ILog Logger = LogManager.GetLogger(typeof(ClientConfigViewModel));

        #endregion

        #region Constructors

        /// <summary>
        /// Both collections use the context the base class built from serviceUri, so changes to
        /// their entities are tracked by RemoteDatabase. The password starts empty and the password
        /// change options start hidden.
        /// </summary>
        public GeneralConfigViewModel(Uri serviceUri)
        : base(serviceUri)
        {
            PortMappings = new DataServiceCollection<PortMapping>(RemoteDatabase);
            Values = new DataServiceCollection<Values>(RemoteDatabase);

            // The single shared EnvironmentViewModel instance, whose context HasChanges also
            // checks and SaveChanges also saves.
            EnvironmentViewModel = EnvironmentViewModel.GetInstance();

            _AdministratorPassword = string.Empty;
            ChangePasswordEnabled = false;
        }

        #endregion

        #region Data loading

        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);
            // Cancels the refresh when the client runs locally and the server is not known to be
            // running; a null IsServerRunning counts as not running. The |= keeps a cancellation
            // the base class already set.
            cancelRequest |= RobotManagerClient.IsRunningLocal && !(RobotManagerClient.IsServerRunning ?? false);
        }

        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            requests.Add(RemoteDatabase.Values);
            // Expand loads each mapping's MediumType in the same request, which OnResponseReceived
            // and the port setters need in order to read IsPatientMedium and the other flags.
            requests.Add(RemoteDatabase.PortMappings.Expand(pm => pm.MediumType));
            requests.Add(RemoteDatabase.CreateQuery<CoverFormat>("GetUpdatedCoverFormats"));
        }

        /// <summary>
        /// Handles each batch response by its element type; a response of any other type matches
        /// neither check and is ignored.
        /// </summary>
        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            if (response.Query.ElementType == typeof(PortMapping))
            {
                AddNewItemsToList(response, PortMappings);
                // If several mappings carry the same flag, the first one wins; if none does, the
                // port keeps its previous value. The assignment goes through the setter, which
                // finds the same mapping with an equal port and so leaves the entity unmodified.
                var patientMediumPort = PortMappings.FirstOrDefault(pm => pm.MediumType.IsPatientMedium);
                if (patientMediumPort != null)
                    PatientMediumPort = patientMediumPort.Port;

                var collectionMediumPort = PortMappings.FirstOrDefault(pm => pm.MediumType.IsCollectionMedium);
                if (collectionMediumPort != null)
                    CollectionMediumPort = collectionMediumPort.Port;

                var backupMediumPort = PortMappings.FirstOrDefault(pm => pm.MediumType.IsBackupMedium);
                if (backupMediumPort != null)
                    BackupMediumPort = backupMediumPort.Port;
            }

            if (response.Query.ElementType == typeof(Values))
            {
                AddNewItemsToList(response, Values);
                // Names are matched case-insensitively by lowering both sides; the setter then
                // finds the same entry with an equal value and writes nothing.
                var value = Values.FirstOrDefault(v => v.Name.ToLower() == "administratorpassword".ToLower());
                if (value != null)
                {
                    AdministratorPassword = value.Value;
                }

                value = Values.FirstOrDefault(v => v.Name.ToLower() == "IdentifyClientBy".ToLower());
                if (value != null)
                {
                    // The stored code 1, 2 or 3 selects name, ID, or name and ID. For "2": Name is
                    // set false, ID is set true (its setter finds the entry already "2", writes
                    // nothing and clears the other two), and NameAndID is set false. Any other
                    // code leaves all three false.
                    IsIdentifyClientByName = value.Value == "1";
                    IsIdentifyClientByID = value.Value == "2";
                    IsIdentifyClientByNameAndID = value.Value == "3";
                }


                // These two settings are read through the context's GetValue helper rather than
                // the Values collection, and their setters write back with SetValue.
                LabelTemplateFolder = RemoteDatabase.GetValue("LabelTemplateFolder");
                DateFormatSelection = RemoteDatabase.GetValue("DateFormatSelection");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the server database to factory state.
        /// </summary>
        public void ResetDatabaseExecute()
        {
            // A relative URI naming the ResetDatabase service operation. The request is
            // asynchronous and completes in ResetDatabaseExecuteComplete.
            var requestUri = new Uri("ResetDatabase", UriKind.RelativeOrAbsolute);
            RemoteDatabase.BeginExecute<bool>(requestUri, ResetDatabaseExecuteComplete, null);
        }

        /// <summary>
        /// Completion callback for the reset, which may not run on the UI thread, so UI work goes
        /// through InvokeOnUIThread. EndExecute rethrows a failed request, which is then logged and
        /// shown to the user. Command states are re-queried whether the reset succeeds or fails.
        /// </summary>
        public void ResetDatabaseExecuteComplete(IAsyncResult result)
        {
            try
            {
                // The returned bool is discarded; only an exception counts as failure.
                RemoteDatabase.EndExecute<bool>(result);

                // invalidate GUI states

                RobotManagerApp.InvokeOnUIThread(
                    delegate
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
            }
            catch (Exception ex)
            {
                Logger.Error("Resetting the server database failed.", ex);

                RobotManagerApp.InvokeOnUIThread(
                    delegate
                    {
                        MessageBox.Show("Resetting the server database failed: " + ex.Message);
                        CommandManager.InvalidateRequerySuggested();
                    });
            }
        }
        #endregion

        #region ViewModelBase Members

        /// <summary>
        /// True when either this context or the EnvironmentViewModel's context has changed entities
        /// or links, which are the two contexts SaveChanges saves.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                // config panel
                if (RemoteDatabase.HasChangedEntities() ||
                    RemoteDatabase.HasChangedLinks())
                    return true;

                // environment panel
                if (EnvironmentViewModel.RemoteDatabase.HasChangedEntities() ||
                    EnvironmentViewModel.RemoteDatabase.HasChangedLinks())
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Saves this context first and the environment panel second, so if the first save throws,
        /// the environment changes are not saved. Re-querying commands afterwards lets command
        /// states that depend on HasChanges update.
        /// </summary>
        public override void SaveChanges()
        {
            // config panel
            RemoteDatabase.SaveChanges();
            // environment panel
            EnvironmentViewModel.SaveChanges();

            CommandManager.InvalidateRequerySuggested();
        }

        #endregion


        #region Data fields

        // technical environment

        private bool _ChangePasswordEnabled;
        /// <summary>
        /// Mirrors the stored password; the setter keeps it and the Values entry in step.
        /// </summary>
        private string _AdministratorPassword;

        public EnvironmentViewModel EnvironmentViewModel { get; private set; }

        public bool ChangePasswordEnabled
        {
            get
            {
                return _ChangePasswordEnabled;
            }
            set
            {
                if (value != _ChangePasswordEnabled)
                {
                    _ChangePasswordEnabled = value;
                    // ChangePasswordOptionsVisibility is computed from this flag, so it is raised
                    // too.
                    OnPropertyChanged("ChangePasswordEnabled");
                    OnPropertyChanged("ChangePasswordOptionsVisibility");
                }
            }
        }

        private int _PatientMediumPort;
        /// <summary>
        /// The backing field always takes the new value, and the mapping flagged IsPatientMedium is
        /// written only when it exists and holds a different port. Loading a port from the server
        /// therefore marks nothing as changed. Without a loaded mapping, the change stays local and
        /// SaveChanges does not send it.
        /// </summary>
        public int PatientMediumPort
        {
            get { return _PatientMediumPort; }
            set
            {
                if (value != _PatientMediumPort)
                {
                    var patientMediumMapping = PortMappings.FirstOrDefault(pm => pm.MediumType.IsPatientMedium);
                    if (patientMediumMapping != null &&
                        value != patientMediumMapping.Port)
                    {
                        patientMediumMapping.Port = value;
                    }

                    _PatientMediumPort = value;
                    OnPropertyChanged("PatientMediumPort");
                }
            }
        }

        private int _BackupMediumPort;
        /// <summary>
        /// Same pattern as PatientMediumPort, for the mapping flagged IsBackupMedium.
        /// </summary>
        public int BackupMediumPort
        {
            get { return _BackupMediumPort; }
            set
            {
                if (value != _BackupMediumPort)
                {
                    var backupMediumMapping = PortMappings.FirstOrDefault(pm => pm.MediumType.IsBackupMedium);
                    if (backupMediumMapping != null &&
                        value != backupMediumMapping.Port)
                    {
                        backupMediumMapping.Port = value;
                    }

                    _BackupMediumPort = value;
                    OnPropertyChanged("BackupMediumPort");
                }
            }
        }

        private int _CollectionMediumPort;
        /// <summary>
        /// Same pattern as PatientMediumPort, for the mapping flagged IsCollectionMedium.
        /// </summary>
        public int CollectionMediumPort
        {
            get { return _CollectionMediumPort; }
            set
            {
                if (value != _CollectionMediumPort)
                {
                    var collectionMediumMapping = PortMappings.FirstOrDefault(pm => pm.MediumType.IsCollectionMedium);
                    if (collectionMediumMapping != null &&
                        value != collectionMediumMapping.Port)
                    {
                        collectionMediumMapping.Port = value;
                    }

                    _CollectionMediumPort = value;
                    OnPropertyChanged("CollectionMediumPort");
                }
            }
        }

        public string AdministratorPassword
        {
            get { return _AdministratorPassword; }
            set
            {
                if (value != _AdministratorPassword)
                {
                    // The lowered name is compared with an all-lowercase literal. When no entry
                    // exists, a new Values object is added to the tracked collection, so the next
                    // SaveChanges inserts it.
                    var adminPasswordValue = Values.FirstOrDefault(v => v.Name.ToLower() == "administratorpassword");
                    if (adminPasswordValue != null &&
                        adminPasswordValue.Value != value)
                    {
                        adminPasswordValue.Value = value;
                    }
                    else if (adminPasswordValue == null)
                    {
                        Values.Add(new Values { Name = "AdministratorPassword", Value = value });
                    }

                    _AdministratorPassword = value;
                    OnPropertyChanged("AdministratorPassword");
                }
            }
        }


        /// <summary>
        /// Auxilary property that handles visibilty of password change options.
        /// </summary>
        public Visibility ChangePasswordOptionsVisibility
        {
            // Uses Collapsed rather than Hidden, so the hidden options take no layout space.
            get
            {
                if (ChangePasswordEnabled)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }


        // technical configuration

        private bool _IsIdentifyClientByName;
        /// <summary>
        /// The three identification flags behave like radio buttons over one IdentifyClientBy
        /// entry. Setting a flag true writes its code (1 here) and sets the other two false.
        /// Setting a flag false writes nothing to an existing entry, but when no entry exists the
        /// setter adds one with its own code whichever value is set. Example: with the entry at
        /// "3", setting this flag true writes "1", then clears NameAndID without touching the
        /// entry.
        /// </summary>
        public bool IsIdentifyClientByName
        {
            get
            {
                return _IsIdentifyClientByName;
            }
            set
            {
                if (value != _IsIdentifyClientByName)
                {
                    var identifyClientByValue = Values.FirstOrDefault(v => v.Name.ToLower() == "IdentifyClientBy".ToLower());
                    var newValue = "1";
                    if (value && identifyClientByValue != null &&
                        identifyClientByValue.Value != newValue)
                    {
                        identifyClientByValue.Value = newValue;
                    }
                    else if (identifyClientByValue == null)
                    {
                        Values.Add(new Values { Name = "IdentifyClientBy", Value = newValue });
                    }

                    // The field is set before the other flags are cleared. Their setters receive
                    // false, which never triggers further clearing, so the calls don't recurse.
                    _IsIdentifyClientByName = value;
                    if (value)
                    {
                        IsIdentifyClientByID = !value;
                        IsIdentifyClientByNameAndID = !value;
                    }
                    OnPropertyChanged("IsIdentifyClientByName");
                }
            }
        }

        private bool _IsIdentifyClientByID;
        /// <summary>
        /// Same scheme as IsIdentifyClientByName, with code 2.
        /// </summary>
        public bool IsIdentifyClientByID
        {
            get
            {
                return _IsIdentifyClientByID;
            }
            set
            {
                if (value != _IsIdentifyClientByID)
                {
                    var identifyClientByValue = Values.FirstOrDefault(v => v.Name.ToLower() == "IdentifyClientBy".ToLower());
                    var newValue = "2";
                    if (value && identifyClientByValue != null &&
                        identifyClientByValue.Value != newValue)
                    {
                        identifyClientByValue.Value = newValue;
                    }
                    else if (identifyClientByValue == null)
                    {
                        Values.Add(new Values { Name = "IdentifyClientBy", Value = newValue });
                    }

                    _IsIdentifyClientByID = value;
                    if (value)
                    {
                        IsIdentifyClientByName = !value;
                        IsIdentifyClientByNameAndID = !value;
                    }
                    OnPropertyChanged("IsIdentifyClientByID");
                }
            }
        }

        private bool _IsIdentifyClientByNameAndID;
        /// <summary>
        /// Same scheme as IsIdentifyClientByName, with code 3.
        /// </summary>
        public bool IsIdentifyClientByNameAndID
        {
            get
            {
                return _IsIdentifyClientByNameAndID;
            }
            set
            {
                if (value != _IsIdentifyClientByNameAndID)
                {
                    var identifyClientByValue = Values.FirstOrDefault(v => v.Name.ToLower() == "IdentifyClientBy".ToLower());
                    var newValue = "3";
                    if (value && identifyClientByValue != null &&
                        identifyClientByValue.Value != newValue)
                    {
                        identifyClientByValue.Value = newValue;
                    }
                    else if (identifyClientByValue == null)
                    {
                        Values.Add(new Values { Name = "IdentifyClientBy", Value = newValue });
                    }

                    _IsIdentifyClientByNameAndID = value;
                    if (value)
                    {
                        IsIdentifyClientByName = !value;
                        IsIdentifyClientByID = !value;
                    }
                    OnPropertyChanged("IsIdentifyClientByNameAndID");
                }
            }
        }

        private string _LabelTemplateFolder;
        /// <summary>
        /// Every distinct change calls SetValue, including the assignment during loading in
        /// OnResponseReceived, which writes back the value just read.
        /// </summary>
        public string LabelTemplateFolder
        {
            get { return _LabelTemplateFolder; }
            set
            {
                if (value != _LabelTemplateFolder)
                {
                    _LabelTemplateFolder = value;
                    RemoteDatabase.SetValue("LabelTemplateFolder", value);
                    OnPropertyChanged("LabelTemplateFolder");
                }
            }
        }

        private string _DateFormatSelection;
        /// <summary>
        /// Same handling as LabelTemplateFolder, for the DateFormatSelection setting.
        /// </summary>
        public string DateFormatSelection
        {
            get { return _DateFormatSelection; }
            set
            {
                if (value != _DateFormatSelection)
                {
                    _DateFormatSelection = value;
                    RemoteDatabase.SetValue("DateFormatSelection", value);
                    OnPropertyChanged("DateFormatSelection");
                }
            }
        }

        #endregion
    }
}
