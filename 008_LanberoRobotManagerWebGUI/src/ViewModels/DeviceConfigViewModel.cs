/*
 * Loads devices, their bins, media size types, key/value settings and the robot system status in
 * one batched data-service query. Each response is routed, by element type or by service-operation
 * name, into collections bound by the UI. Devices are shown through a view sorted by Type whose
 * current item is the selected device: moving it writes IsSelected on every device entity, and
 * after each device response the view returns to the device already flagged as selected.
 * HotFolder, Host and Port are read from stored values and, when changed, written back through
 * RemoteDatabase.SetValue. Visibility of the hot-folder and host inputs follows the NeedsHotfolder
 * and NeedsHost flags of the robot status view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using log4net;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.Server.DataService;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class DeviceConfigViewModel : DataServiceBasedViewModel<RobotManagerEntities>
    {
        private log4net.ILog Logger = LogManager.GetLogger(typeof (DeviceConfigViewModel));

        private string _PrinterBrand;
        private string _HotFolder;
        private string _Host;
        private string _Port;
        private Visibility _HotFolderSelectionVisibility = Visibility.Collapsed;
        private Visibility _HostSelectionVisibility = Visibility.Collapsed;
        
        /// <summary>
        /// These DataServiceCollections are created on RemoteDatabase, so entities added to them
        /// belong to that context.
        /// </summary>
        private DataServiceCollection<Values> Values { get; set; }
        private DataServiceCollection<DeviceBin> DeviceBinModels { get; set; }
        private DataServiceCollection<Device> DeviceModels { get; set; }
        private ObservableCollection<DeviceViewModel> DeviceViewModels { get; set; }

        private DataServiceCollection<MediaSizeType> MediaSizeTypeModels { get; set; }
        

        
        /// <summary>
        /// The status view model must not be null. Its flags set the initial input visibility, and
        /// this view model stays subscribed to it for later changes.
        /// </summary>
        public DeviceConfigViewModel(RobotDeviceSystemStatusViewModel robotDeviceSystemStatusViewModel, Uri serviceUri) : base(serviceUri)
        {
            EnvironmentViewModel = Lanbero.RobotManager.WebGUI.ViewModels.EnvironmentViewModel.GetInstance();
            
            Values = new DataServiceCollection<Values>(RemoteDatabase);
            DeviceBinModels = new DataServiceCollection<DeviceBin>(RemoteDatabase);
            DeviceModels = new DataServiceCollection<Device>(RemoteDatabase);
            DeviceViewModels = new ObservableCollection<DeviceViewModel>();
            Devices = new ListCollectionView(DeviceViewModels);
            Devices.SortDescriptions.Add(new SortDescription("Type", ListSortDirection.Ascending));
            // The subscription is made before any data arrives, so the first selection after the
            // device response is already written to the entities.
            Devices.CurrentChanged += DevicesViewCurrentChanged;

            MediaSizeTypeModels = new DataServiceCollection<MediaSizeType>(RemoteDatabase);
            MediaSizeTypes = new ListCollectionView(MediaSizeTypeModels);
            MediaSizeTypes.SortDescriptions.Add(new SortDescription("SizeInMb", ListSortDirection.Ascending));

            robotDeviceSystemStatusViewModel.PropertyChanged += RobotDeviceSystemStatusViewModel_PropertyChanged; 
            
            // set UI element initial visibility
            _HotFolderSelectionVisibility    = robotDeviceSystemStatusViewModel.NeedsHotfolder ? Visibility.Visible : Visibility.Collapsed;
            _HostSelectionVisibility         = robotDeviceSystemStatusViewModel.NeedsHost ? Visibility.Visible : Visibility.Collapsed; ;
        }

        /// <summary>
        /// Reacts only to NeedsHotfolder and NeedsHost. It reads the current flag from the main
        /// view model's status view model and sets the matching visibility property.
        /// </summary>
        private void RobotDeviceSystemStatusViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "NeedsHotfolder")
            {
                HotFolderSelectionVisibility
                    = RobotManagerClient.MainViewModel.RobotDeviceSystemStatusViewModel.NeedsHotfolder ? Visibility.Visible : Visibility.Collapsed;
            }
            if(e.PropertyName == "NeedsHost")
            {
                HostSelectionVisibility
                    = RobotManagerClient.MainViewModel.RobotDeviceSystemStatusViewModel.NeedsHost ? Visibility.Visible : Visibility.Collapsed;       
                    
            }
        }
        
        public EnvironmentViewModel EnvironmentViewModel { get; private set; }

        /// <summary>
        /// Marks only the entity behind the current item as selected and clears the rest. Flags are
        /// assigned only where they differ, so unchanged devices are not touched, and the selected
        /// device's image is announced. A null current item leaves every flag as it is.
        /// </summary>
        private void DevicesViewCurrentChanged(object sender, EventArgs e)
        {
            var currentVm = Devices.CurrentItem as DeviceViewModel;

            if(currentVm == null)
            {
                return;
            }
            
            foreach(var device in DeviceModels)
            {
                var isSelectedDevice = device == currentVm.Model;
                if(device.IsSelected != isSelectedDevice)
                {
                    device.IsSelected = isSelectedDevice;
                }
            }
            OnPropertyChanged("SelectedDeviceImage");
        }
        
        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);
            // Cancels the refresh when the client runs locally and the server is not running;
            // otherwise the base class's decision stands.
            cancelRequest |= (RobotManagerClient.IsRunningLocal && RobotManagerClient.IsServerRunning == false);
        }
        
        /// <summary>
        /// All five requests go out as one batch. The last one calls a service operation that
        /// returns the status as a serialized string.
        /// </summary>
        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            requests.Add(RemoteDatabase.DeviceBins.Expand(e => e.Device));

            // Requests only visible devices, and expands each bin's loaded media size type along
            // with them.
            requests.Add(RemoteDatabase.Devices.Expand("DeviceBins/LoadedMediaSizeType").Where(d => d.IsVisible) as DataServiceQuery<Device>);

            requests.Add(RemoteDatabase.MediaSizeTypes);

            requests.Add(RemoteDatabase.Values);
            
            requests.Add(RemoteDatabase.CreateQuery<string>("GetRobotDeviceSystemStatus"));
        }

        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            if (response.Query.ElementType == typeof(DeviceBin))
            {
                RobotManagerApp.InvokeOnUIThread(() => this.AddNewItemsToList(response, DeviceBinModels));
            }

            if (response.Query.ElementType == typeof(Device))
            {
                RobotManagerApp.InvokeOnUIThread(() =>
                {
                    //filter items we already have
                    var receviedItems = response.Cast<Device>().ToList();
                    // Received devices are compared by == against those already held. A repeated
                    // refresh therefore adds only devices not yet in DeviceModels, and each of
                    // those gets one new DeviceViewModel.
                    var newItems = receviedItems.Where(model => !DeviceModels.Any(d => d == model));
                    
                    foreach (var newItem in newItems)
                    {
                        DeviceModels.Add(newItem);
                        DeviceViewModels.Add(new DeviceViewModel(newItem));
                    }
                    
                    // FirstOrDefault yields null when no device is flagged as selected, which
                    // leaves no current item; the fallback then takes the first device in Type
                    // order. Either move raises CurrentChanged, which writes IsSelected back to
                    // the entities.
                    Devices.MoveCurrentTo(DeviceViewModels.FirstOrDefault(vm => vm.IsSelected));
                    if (Devices.CurrentItem == null)
                    {
                        Devices.MoveCurrentToFirst();
                    }
                    
                });
            }

            if (response.Query.ElementType == typeof(MediaSizeType))
            {
                RobotManagerApp.InvokeOnUIThread(() => this.AddNewItemsToList(response, MediaSizeTypeModels));
            }

            if (response.Query.ElementType == typeof(Values))
            {
                this.AddNewItemsToList(response, Values);  
                
                
                // The three settings are assigned through the properties. Each one that differs
                // from the held value is therefore also passed to SetValue and announced.
                HotFolder = RemoteDatabase.GetValue("HotFolder");
                Host = RemoteDatabase.GetValue("RobotDeviceHost");
                Port = RemoteDatabase.GetValue("RobotDeviceHostPort");
            }

            // The status query has no entity element type, so it is matched by the operation name
            // in its request URI.
            if(response.Query.RequestUri.AbsoluteUri.Contains("GetRobotDeviceSystemStatus"))
            {
                var result = response.Cast<string>().FirstOrDefault();
                // A null or empty result leaves PrinterBrand unchanged. Otherwise only BrandType
                // is taken from the deserialized status.
                if (!string.IsNullOrEmpty(result))
                {
                    var status = result.DataContractDeserializeString<RobotDeviceSystemStatusDTO>();
                    PrinterBrand = status.BrandType;
                }
            }
        }

        public string PrinterBrand
        {
            get { return _PrinterBrand; }
            set
            {
                if (value != _PrinterBrand)
                {
                    _PrinterBrand = value;
                    OnPropertyChanged("PrinterBrand");
                }
            }
        }

        public string HotFolder
        {
            get { return _HotFolder; }
            // Writes through to the stored HotFolder value only when the new value differs from
            // the held one. Host and Port follow the same pattern with their own keys.
            set
            {
                if (value != _HotFolder)
                {
                    _HotFolder = value;
                    RemoteDatabase.SetValue("HotFolder", value);
                    OnPropertyChanged("HotFolder");
                }
            }
        }
        
        public string Host 
        { 
            get { return _Host; }
            set
            {
                if(value != _Host)
                {
                    _Host = value;
                    RemoteDatabase.SetValue("RobotDeviceHost", value);
                    OnPropertyChanged("Host");
                }
            }
        }

        public string Port 
        { 
            get { return _Port; }
            set
            {
                if(value != _Port)
                {
                    _Port = value;
                    RemoteDatabase.SetValue("RobotDeviceHostPort", value);
                    OnPropertyChanged("Port");
                }
            }
        }

        public Visibility HotFolderSelectionVisibility
        {
            get { return _HotFolderSelectionVisibility; }
            set
            {
                if (value != _HotFolderSelectionVisibility)
                {
                    _HotFolderSelectionVisibility = value;
                    OnPropertyChanged("HotFolderSelectionVisibility");
                }
            }
        }

        public Visibility HostSelectionVisibility
        {
            get { return _HostSelectionVisibility; }
            set
            {
                if (value != _HostSelectionVisibility)
                {
                    _HostSelectionVisibility = value;
                    OnPropertyChanged("HostSelectionVisibility");
                }
            }
        }

        
        public ListCollectionView Devices { get; private set; }
        public ListCollectionView MediaSizeTypes { get; private set; }

        /// <summary>
        /// Looks up the first device view model flagged IsSelected each time it is read. Returns
        /// that device's decoded image, or null when no device is selected or its decoding failed.
        /// </summary>
        public BitmapSource SelectedDeviceImage
        {
            get
            {
                var selectedDeviceVm = DeviceViewModels.FirstOrDefault(dv => dv.IsSelected);
                return selectedDeviceVm != null ? selectedDeviceVm.Image : null;
            }   
        }
        
    }
}
