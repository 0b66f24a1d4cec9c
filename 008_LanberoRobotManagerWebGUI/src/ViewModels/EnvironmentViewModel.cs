/*
 * Keeps one shared, polled view of the service's environment: license flags, demo mode, the
 * hardware key, the client mode, the display language and the module key. Each refresh batches the
 * Values table with one service-operation query per flag and the key. Each response is routed by
 * request URI or element type to a property setter, mostly on the UI thread. Setters notify only
 * on real change, and the language, module key and client mode setters also write back to the
 * store. Other view models reach the object through GetInstance, so the overload taking a URI must
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Globalization;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using WPFLocalizeExtension.Engine;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class EnvironmentViewModel : PollingDataServiceBasedViewModel<RobotManagerEntities>
    {
        /// <summary>
        /// The one shared instance; GetInstance creates it once and every later call returns it.
        /// </summary>
        private static EnvironmentViewModel _self;

        /// <summary>
        /// License and mode flags filled from polled service operations; each stays false until its
        /// first response arrives.
        /// </summary>
        private bool _IsRobotManager3Licensed;
        private bool _IsInDemoMode;
        private bool _IsMultiClientSupportLicensed;
        private bool _IsBackupMediumSupportLicensed;
        private bool _IsBlueRaySupportLicensed;
        private bool _IsQueryRetrieveModuleLicensed;
        private bool _IsActiveOnLocalHost;
        private bool _IsSingleClientModeActive;
        private bool _IsMultiClientModeActive;

        private bool _IsInConfigMode;
        
        private string _LanguageSelection;
        private string _DongleKey;
        private string _ModuleKey;

        /// <summary>
        /// Tracking collection on the RemoteDatabase context; the client mode setter edits or adds
        /// its row here.
        /// </summary>
        private DataServiceCollection<Values> Values { get; set; }

        private log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(ClientConfigViewModel));
        protected EnvironmentViewModel(Uri dataServiceUri) : base(dataServiceUri)
        {
            // Needs RemoteDatabase, so it runs in the constructor body after the base constructor;
            // the result is fixed for the object's lifetime.
            _IsActiveOnLocalHost = GetIsActiveOnLocalHost();
            _IsSingleClientModeActive = true;
            _IsMultiClientModeActive = false;
            _IsInConfigMode = false;
            Values = new DataServiceCollection<Values>(RemoteDatabase);

            // Poll every 3000 ms; Refresh loads the first batch right away instead of waiting one
            // interval.
            UpdateIntervalInMs = 3000;
            Refresh();
        }
        
        /// <summary>
        /// If an instance already exists it is returned and dataServiceUri is ignored.
        /// </summary>
        public static EnvironmentViewModel GetInstance(Uri dataServiceUri)
        {
            if (_self != null)
            {
                return _self;
            }

            _self = new EnvironmentViewModel(dataServiceUri);

            return _self;
        }

        /// <summary>
        /// Parameterless lookup for other view models; throws unless GetInstance(Uri) has already
        /// created the instance.
        /// </summary>
        public static EnvironmentViewModel GetInstance()
        {
            if (_self != null)
            {
                return _self;
            }
            throw new Exception("Could not find an instance of EnvironmentViewModel. An instance of " +
                                "EnvironmentViewModel must be created first.");
        }
        
        private bool GetIsActiveOnLocalHost()
        {
            if (RemoteDatabase.BaseUri.Host.ToUpper().Contains("LOCALHOST") || RemoteDatabase.BaseUri.Host.Contains("127.0.0.1"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// languageString must be non-null and a culture name .NET accepts; "de" becomes de-DE, and
        /// that culture drives WPFLocalizeExtension lookups for the whole UI.
        /// </summary>
        private void SetCurrentCulture(string languageString)
        {
            LocalizeDictionary.Instance.Culture = CultureInfo.CreateSpecificCulture(languageString.ToLower());
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads: base already cancelled, or running
        /// locally while the local server is down.
        /// </summary>
        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);
            cancelRequest = cancelRequest || RobotManagerClient.IsRunningLocal == true && 
                           RobotManagerClient.IsServerRunning == false;
        }

        /// <summary>
        /// One batch per poll: the Values table unless config mode is on, then seven operations
        /// whose names OnResponseReceived matches in the request URI.
        /// </summary>
        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            // In config mode Values rows are not refetched, so polling does not replace client
            // mode, language or module key meanwhile.
            if (!IsInConfigMode)
            {
                requests.Add(RemoteDatabase.Values);
            }
            requests.Add(RemoteDatabase.CreateQuery<bool>("IsRobotManager3Licensed"));
            requests.Add(RemoteDatabase.CreateQuery<bool>("IsInDemoMode"));
            requests.Add(RemoteDatabase.CreateQuery<bool>("IsBackupMediumSupportLicensed"));
            requests.Add(RemoteDatabase.CreateQuery<bool>("IsBlueRaySupportLicensed"));
            requests.Add(RemoteDatabase.CreateQuery<bool>("IsMultiClientSupportLicensed"));
            requests.Add(RemoteDatabase.CreateQuery<bool>("IsQueryRetrieveModuleLicensed"));
            requests.Add(RemoteDatabase.CreateQuery<string>("GetDongleKey"));
        }

        /// <summary>
        /// Each branch tests the request URI for one operation name, so no name may be a substring
        /// of another or several branches would fire.
        /// </summary>
        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            Action responseAction;
            if (response.Query.RequestUri.AbsoluteUri.Contains("IsRobotManager3Licensed"))
            {
                responseAction = delegate()
                {
                    // An empty result yields false through FirstOrDefault.
                    IsRobotManager3Licensed = response.Cast<bool>().FirstOrDefault();
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);
            }
            
            if (response.Query.RequestUri.AbsoluteUri.Contains("IsInDemoMode"))
            {
                responseAction = delegate()
                {
                    IsInDemoMode = response.Cast<bool>().FirstOrDefault();
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);
            }
            
            if (response.Query.RequestUri.AbsoluteUri.Contains("IsBackupMediumSupportLicensed"))
            {
                responseAction = delegate()
                {
                    IsBackupMediumSupportLicensed = response.Cast<bool>().FirstOrDefault();
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);
            }
            
            if (response.Query.RequestUri.AbsoluteUri.Contains("IsBlueRaySupportLicensed"))
            {
                responseAction = delegate()
                {
                    IsBlueRaySupportLicensed = response.Cast<bool>().FirstOrDefault();
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);
            }

            if (response.Query.RequestUri.AbsoluteUri.Contains("IsMultiClientSupportLicensed"))
            {
                responseAction = delegate()
                {
                    IsMultiClientSupportLicensed = response.Cast<bool>().FirstOrDefault();
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);
            }
            
            if (response.Query.RequestUri.AbsoluteUri.Contains("IsQueryRetrieveModuleLicensed"))
            {
                responseAction = delegate()
                {
                    IsQueryRetrieveModuleLicensed = response.Cast<bool>().FirstOrDefault();
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);
            }

            if (response.Query.RequestUri.AbsoluteUri.Contains("GetDongleKey"))
            {
                responseAction = delegate()
                {
                    DongleKey = response.Cast<string>().FirstOrDefault();
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);
            }
            
            // The Values table is recognized by element type rather than URI.
            if (response.Query.ElementType == typeof(Values))
            {
                AddNewItemsToList(response, Values);
                // The name match ignores case; a Value of "1" means true and anything else, such
                // as "true", means false.
                var matchingValue = Values.FirstOrDefault(v => v.Name.ToLower() == "IsSingleClientModeActive".ToLower());
                if (matchingValue != null)
                {
                    // Runs on the calling thread; because the row already holds this value, the
                    // setter writes nothing back and only updates the flags.
                    IsSingleClientModeActive = matchingValue.Value == "1" ? true : false;
                }

                responseAction = delegate()
                {
                    // The setter applies the culture only when the value changed; the explicit
                    // call below reapplies it every poll.
                    LanguageSelection = RemoteDatabase.GetValue("LanguageSelection");
                    SetCurrentCulture(LanguageSelection);

                    ModuleKey = RemoteDatabase.GetValue("ModuleKey");
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);
            }
        }

        #region Bindings


        #region IsRobotManager3Licensed
        /// <summary>
        /// Read-only to bindings and set only from polling responses; the license flags below
        /// follow the same pattern.
        /// </summary>
        public bool IsRobotManager3Licensed
        {
            get
            {
                return _IsRobotManager3Licensed;
            }
            private set
            {
                if (value != _IsRobotManager3Licensed)
                {
                    _IsRobotManager3Licensed = value;
                    OnPropertyChanged("IsRobotManager3Licensed");
                }
            }
        }
        #endregion

        #region IsInDemoMode
        public bool IsInDemoMode
        {
            get
            {
                return _IsInDemoMode;
            }
            private set
            {
                if (value != _IsInDemoMode)
                {
                    _IsInDemoMode = value;
                    OnPropertyChanged("IsInDemoMode");
                }
            }
        }
        #endregion

        #region IsMultiClientSupportLicensed
        public bool IsMultiClientSupportLicensed
        {
            get
            {
                return _IsMultiClientSupportLicensed;
            }
            private set
            {
                if (value != _IsMultiClientSupportLicensed)
                {
                    _IsMultiClientSupportLicensed = value;
                    OnPropertyChanged("IsMultiClientSupportLicensed");
                }
            }
        }
        #endregion

        #region IsBackupMediumSupportLicensed
        public bool IsBackupMediumSupportLicensed
        {
            get
            {
                return _IsBackupMediumSupportLicensed;
            }
            private set
            {
                if (value != _IsBackupMediumSupportLicensed)
                {
                    _IsBackupMediumSupportLicensed = value;
                    OnPropertyChanged("IsBackupMediumSupportLicensed");
                }
            }
        }
        #endregion

        #region IsBlueRaySupportLicensed
        public bool IsBlueRaySupportLicensed
        {
            get
            {
                return _IsBlueRaySupportLicensed;
            }
            private set
            {
                if (value != _IsBlueRaySupportLicensed)
                {
                    _IsBlueRaySupportLicensed = value;
                    OnPropertyChanged("IsBlueRaySupportLicensed");
                }
            }
        }
        #endregion

        #region IsQueryRetrieveModuleLicensed
        public bool IsQueryRetrieveModuleLicensed
        {
            get
            {
                return _IsQueryRetrieveModuleLicensed;
            }
            private set
            {
                if (value != _IsQueryRetrieveModuleLicensed)
                {
                    _IsQueryRetrieveModuleLicensed = value;
                    OnPropertyChanged("IsQueryRetrieveModuleLicensed");
                }
            }
        }
        #endregion

        #region IsActiveOnLocalHost
        /// <summary>
        /// Computed once in the constructor, so no change notification is ever raised.
        /// </summary>
        public bool IsActiveOnLocalHost
        {
            get
            {
                return _IsActiveOnLocalHost;
            }
        }
        #endregion

        #region IsSingleClientModeActive/IsMultiClientModeActive
        /// <summary>
        /// Paired with IsMultiClientModeActive so exactly one is true. Setting false from true
        /// stores "0" (adding the row if missing), sets the field, then sets
        /// IsMultiClientModeActive true, which calls back with false; that now equals the field, so
        /// the chain stops.
        /// </summary>
        public bool IsSingleClientModeActive
        {
            get
            {
                return _IsSingleClientModeActive;
            }
            set
            {
                if (value != _IsSingleClientModeActive)
                {
                    var isSingleClientModeActiveValue = Values.FirstOrDefault(v => v.Name.ToLower() == "IsSingleClientModeActive".ToLower());
                    var newValue = value ? "1" : "0";
                    // Writes only when the stored text differs, so echoing a polled value leaves
                    // the tracked row untouched.
                    if (isSingleClientModeActiveValue != null && isSingleClientModeActiveValue.Value != newValue)
                    {
                        isSingleClientModeActiveValue.Value = newValue;                        
                    }
                    else if (isSingleClientModeActiveValue == null)
                    {
                        Values.Add(new Values{ Name="IsSingleClientModeActive", Value=newValue});
                    }
                    // The field must change before the cross call, or the two setters would
                    // recurse without end.
                    _IsSingleClientModeActive = value;
                    IsMultiClientModeActive = !value;
                    OnPropertyChanged("IsSingleClientModeActive");
                } 
            }
        }

        /// <summary>
        /// Sets its own field first, then drives IsSingleClientModeActive, which persists the
        /// change; setting true here stores "0" for single client mode.
        /// </summary>
        public bool IsMultiClientModeActive
        {
            get
            {
                return _IsMultiClientModeActive;
            }
            set
            {
                if (value != _IsMultiClientModeActive)
                {
                    _IsMultiClientModeActive = value;
                    IsSingleClientModeActive = !value;
                    OnPropertyChanged("IsMultiClientModeActive");
                } 
            }
        }
        #endregion

        #region LanguageSelection

        /// <summary>
        /// Applies the culture before notifying, so bound text is already translated when listeners
        /// react; SetValue runs on every real change, including polled ones.
        /// </summary>
        public string LanguageSelection
        {
            get
            {
                return _LanguageSelection;
            }
            set
            {
                if (value != _LanguageSelection)
                {
                    _LanguageSelection = value;

                    SetCurrentCulture(LanguageSelection);

                    RemoteDatabase.SetValue("LanguageSelection", value);

                    OnPropertyChanged("LanguageSelection");
                }
            }
        }
        #endregion   
        
        #region IsInConfigMode

        public bool IsInConfigMode
        {
            get
            {
                return _IsInConfigMode;
            }
            set
            {
                if (value != _IsInConfigMode)
                {
                    _IsInConfigMode = value;
                    OnPropertyChanged("IsInConfigMode");
                }
            }
        }
        #endregion          

        #region IsDebugMode
        /// <summary>
        /// True only while a debugger is attached; no notification is raised, so bindings keep the
        /// value they first read.
        /// </summary>
        public bool IsInDebugMode
        {
            get
            {
                return System.Diagnostics.Debugger.IsAttached;
            }
        }
        #endregion

        #region DongleKey

        /// <summary>
        /// Set only from the GetDongleKey response; null when that result was empty.
        /// </summary>
        public string DongleKey
        {
            get
            {
                return _DongleKey;
            }
            private set
            {
                if (value != _DongleKey)
                {
                    _DongleKey = value;

                    OnPropertyChanged("DongleKey");
                }
            }
        }

        /// <summary>
        /// The getter shows a fixed mask when no key is stored; the setter compares against the
        /// stored field, not the mask, and writes real changes back through SetValue.
        /// </summary>
        public string ModuleKey
        {
            get
            {
                if (!string.IsNullOrEmpty(_ModuleKey))
                {
                    return _ModuleKey;
                }
                return "XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
            }
            set
            {
                if (value != _ModuleKey)
                {
                    _ModuleKey = value;

                    RemoteDatabase.SetValue("ModuleKey", value);

                    OnPropertyChanged("ModuleKey");
                }
            }
        }
        #endregion

        #endregion
    }
}
