/*
 * Polls the data service for the robot system's status and for the selected device, then exposes
 * status text, error text, brand, flags, device type and picture as bindable properties. Each poll
 * sends the status service operation and a light query that returns only the selected device's id.
 * The full device record, with its picture, is queried only while ForceLoadDeviceDetails is true.
 * The flag is set when the selected id changes and cleared once a picture decodes, so the heavier
 * query runs again only after a change of device.
 */
namespace Lanbero.RobotManager.WebGUI.ViewModels
{
  using Server.DataService;
  using Lanbero.RobotManager.WebGUI.DataServiceProxy;
  using Lanbero.RobotManager.WebGUI.ViewModels;
  using System;
  using System.Collections.Generic;
  using System.Data.Services.Client;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;

  public class RobotDeviceSystemStatusViewModel : PollingDataServiceBasedViewModel<RobotManagerEntities>
  {
    /// <summary>
    /// True while the full selected-device record still has to be fetched. It stays true whenever a
    /// fetched record has no picture or the picture fails to decode.
    /// </summary>
    private bool ForceLoadDeviceDetails { get; set; }
    private Device CurrentDevice { get; set; }
    private string _Status;
    private string _ErrorString;
    private string _BrandType;
    private bool _NeedsHotfolder;
    private bool _NeedsHost;
    private BitmapSource _SelectedDeviceImage;
    private string _SelectedDeviceType;
    private Brush _StatusBoxTextBrush;
    /// <summary>
    /// Status text is drawn in red when it mentions an error and in black otherwise, and these two
    /// brushes are swapped in.
    /// </summary>
    private Brush _ErrorStatusTextBrush = new SolidColorBrush(Colors.Red);
    private Brush _NormalStatusTextBrush = new SolidColorBrush(Colors.Black);

    public RobotDeviceSystemStatusViewModel(Uri dataServiceUri) : base(dataServiceUri)
    {
      _StatusBoxTextBrush = _NormalStatusTextBrush;
      ForceLoadDeviceDetails = true;
      UpdateIntervalInMs = 1300;
    }

    protected override void OnBeforeRefresh(ref bool cancelRequest)
    {
      base.OnBeforeRefresh(ref cancelRequest);
      cancelRequest = cancelRequest || (RobotManagerClient.IsRunningLocal && RobotManagerClient.IsServerRunning == false);
    }

    protected override void FillQueryBatch(List<DataServiceRequest> requests)
    {
      requests.Add(RemoteDatabase.CreateQuery<String>("GetRobotDeviceSystemStatus"));
      // This projection carries only DeviceId, so its Device has no Type or Image. In
      // OnResponseReceived it serves only to notice that the selected device has changed.
      requests.Add(RemoteDatabase.Devices.Where(d => d.IsSelected).Select(d => new Device() { DeviceId = d.DeviceId }) as DataServiceRequest);
      if (ForceLoadDeviceDetails)
      {
        requests.Add(RemoteDatabase.Devices.Where(dv=>dv.IsSelected==true) as DataServiceRequest);
      }
    }

    protected override void OnResponseReceived(QueryOperationResponse response)
    {
      // The status operation is recognised by its URI, because its element type is String rather
      // than an entity.
      if (response.Query.RequestUri.AbsoluteUri.Contains("GetRobotDeviceSystemStatus"))
      {
        string simpleResponse = response.Cast<String>().FirstOrDefault();
        if (!string.IsNullOrEmpty(simpleResponse))
        {
          // The operation returns a data-contract serialized RobotDeviceSystemStatusDTO packed
          // into one string.
          RobotDeviceSystemStatusDTO robotDeviceSystemStatus = simpleResponse.DataContractDeserializeString<RobotDeviceSystemStatusDTO>();
          Status = robotDeviceSystemStatus.Status;
          // The match ignores case, so a status such as "Robot Error" switches to the red brush.
          if (_Status.ToLower().Contains("error"))
          {
            StatusBoxTextBrush = _ErrorStatusTextBrush;
          }
          else
          {
            StatusBoxTextBrush = _NormalStatusTextBrush;
          }
          // When the DTO has no error text, the error code is shown in its place.
          if (robotDeviceSystemStatus.ErrorString != string.Empty && robotDeviceSystemStatus.ErrorString != "" && robotDeviceSystemStatus.ErrorString != null)
          {
            ErrorString = robotDeviceSystemStatus.ErrorString;
          }
          else
          {
            ErrorString = robotDeviceSystemStatus.ErrorCode;
          }
          BrandType = robotDeviceSystemStatus.BrandType;
          NeedsHotfolder = robotDeviceSystemStatus.NeedsHotfolder;
          NeedsHost = robotDeviceSystemStatus.NeedsHost;
        }
      }

      // Both Device queries end up here: the id-only projection and, while forced, the full
      // record.
      if (response.Query.ElementType == typeof(Device))
      {
        Device device = response.Cast<Device>().FirstOrDefault();
        if (device == null)
        {
          return;
        }
        // For example, if the selection moves from device 3 to device 7, the projected id 7
        // differs and the next poll fetches device 7's full record.
        if (CurrentDevice == null || device.DeviceId != CurrentDevice.DeviceId)
        {
          ForceLoadDeviceDetails = true;
          SelectedDeviceType = null;
          SelectedDeviceImage = null;
        }
        CurrentDevice = device;
        if (device.Type != null)
        {
          SelectedDeviceType = device.Type;
        }
        if (device.Image != null)
        {
          try
          {
            // The picture bytes are decoded as PNG, and the first frame is shown.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(device.Image);

            PngBitmapDecoder decoder = new PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            SelectedDeviceImage = decoder.Frames[0];
            // Cleared only after a successful decode, so the full record is requested again on
            // later polls until a picture is shown.
            ForceLoadDeviceDetails = false;             
          }
          catch (Exception)
          {
            SelectedDeviceImage = null;
          }
        }
      }
    }

    public string Status
    {
      get { return _Status; }
      set
      {
        // This check and the matching ones in the setters below raise PropertyChanged only on a
        // real change. With polling every cycle, that keeps bindings from refreshing on identical
        // data.
        if (value != _Status)
        {
          _Status = value;
          OnPropertyChanged("Status");
        }
      }
    }

    public string ErrorString
    {
      get { return _ErrorString; }
      set
      {
        if (value != _ErrorString)
        {
          _ErrorString = value;
          OnPropertyChanged("ErrorString");
        }
      }
    }

    public string BrandType
    {
      get { return _BrandType; }
      set
      {
        if (value != _BrandType)
        {
          _BrandType = value;
          OnPropertyChanged("BrandType");
        }
      }
    }

    public bool NeedsHotfolder
    {
      get { return _NeedsHotfolder; }
      set
      {
        if (value != _NeedsHotfolder)
        {
          _NeedsHotfolder = value;
          OnPropertyChanged("NeedsHotfolder");
        }
      }
    }

    public bool NeedsHost
    {
      get { return _NeedsHost; }
      set
      {
        if (value != _NeedsHost)
        {
          _NeedsHost = value;
          OnPropertyChanged("NeedsHost");
        }
      }
    }

    public BitmapSource SelectedDeviceImage
    {
      get { return _SelectedDeviceImage; }
      set
      {
        if (value != _SelectedDeviceImage)
        {
          _SelectedDeviceImage = value;
          OnPropertyChanged("SelectedDeviceImage");
        }
      }
    }

    public string SelectedDeviceType
    {
      get { return _SelectedDeviceType; }
      set
      {
        if (value != _SelectedDeviceType)
        {
          _SelectedDeviceType = value;
          OnPropertyChanged("SelectedDeviceType");
        }
      }
    }

    public Brush StatusBoxTextBrush
    {
      get { return _StatusBoxTextBrush; }
      set
      {
        if (value != _StatusBoxTextBrush)
        {
          _StatusBoxTextBrush = value;
          OnPropertyChanged("StatusBoxTextBrush");
        }
      }
    }
  
  }
}
