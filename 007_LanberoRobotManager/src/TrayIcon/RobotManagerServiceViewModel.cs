/*
 * The tray icon's view of the server. Polls the data service for the service status and the robot
 * device's system status (data-contract serialized strings, read into the server's DTOs), and
 * starts, stops and queries the server's Windows service. IsConnected follows the last answer: true
 * after a response, false after a communication error.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.ServiceProcess;
using Lanbero.RobotManager.Server.DataService;
using Lanbero.RobotManager.TrayIcon.RobotManagerDataService;

namespace Lanbero.RobotManager.TrayIcon
{
  public class RobotManagerServiceViewModel : PollingDataServiceBasedViewModel<RobotManagerEntities>
  {
    /// <summary>
    /// The Windows service the server runs as, named as the product is in the server's mutex and
    /// the install folder's registry key.
    /// </summary>
    public const string ServiceName = "RobotManager 3";

    private ServiceController ServiceController { get; set; }

    private ServiceStatusDTO _ServiceStatus;
    private bool _IsConnected;
    private bool _HasDemoExpired;
    private string _ErrorCode;
    private string _BrandType;

    public RobotManagerServiceViewModel(Uri dataServiceUri)
      : base(dataServiceUri)
    {
      ServiceController = new ServiceController(ServiceName);
    }

    /// <summary>
    /// The robot status comes first, so the ServiceStatus change that follows redraws the icon
    /// with the current error code.
    /// </summary>
    protected override void FillQueryBatch(List<DataServiceRequest> requests)
    {
      requests.Add(RemoteDatabase.CreateQuery<string>("GetRobotDeviceSystemStatus"));
      requests.Add(RemoteDatabase.CreateQuery<string>("GetServiceStatus"));
    }

    protected override void OnResponseReceived(QueryOperationResponse response)
    {
      var text = response.Cast<string>().FirstOrDefault();
      if (response.Query.RequestUri.AbsoluteUri.Contains("GetServiceStatus"))
      {
        ReadServiceStatus(text);
      }
      else
      {
        ReadRobotDeviceSystemStatus(text);
      }
    }

    protected override void OnCommunicationError(Exception ex)
    {
      IsConnected = false;
      base.OnCommunicationError(ex);
    }

    /// <summary>
    /// An answer of GetServiceStatus: the server is connected, and its status replaces the last.
    /// </summary>
    public void ReadServiceStatus(string serializedStatus)
    {
      IsConnected = true;
      ServiceStatus = serializedStatus.DataContractDeserializeString<ServiceStatusDTO>();
    }

    /// <summary>
    /// An answer of GetRobotDeviceSystemStatus: the server is connected. It answers an empty
    /// string while it has no robot device, which leaves error code and brand as they were.
    /// </summary>
    public void ReadRobotDeviceSystemStatus(string serializedStatus)
    {
      IsConnected = true;
      if (string.IsNullOrEmpty(serializedStatus))
      {
        return;
      }
      var status = serializedStatus.DataContractDeserializeString<RobotDeviceSystemStatusDTO>();
      ErrorCode = status.ErrorCode;
      BrandType = status.BrandType;
    }

    /// <summary>
    /// Raised on every status read; HasDemoExpired follows it.
    /// </summary>
    public ServiceStatusDTO ServiceStatus
    {
      get { return _ServiceStatus; }
      private set
      {
        _ServiceStatus = value;
        OnPropertyChanged("ServiceStatus");
        HasDemoExpired = value != null && value.HasDemoExpired;
      }
    }

    public bool IsConnected
    {
      get { return _IsConnected; }
      private set
      {
        if (value != _IsConnected)
        {
          _IsConnected = value;
          OnPropertyChanged("IsConnected");
        }
      }
    }

    public bool HasDemoExpired
    {
      get { return _HasDemoExpired; }
      private set
      {
        if (value != _HasDemoExpired)
        {
          _HasDemoExpired = value;
          OnPropertyChanged("HasDemoExpired");
        }
      }
    }

    /// <summary>
    /// The robot's error code as the server describes it ("No Error" when there is none).
    /// </summary>
    public string ErrorCode
    {
      get { return _ErrorCode; }
      private set
      {
        if (value != _ErrorCode)
        {
          _ErrorCode = value;
          OnPropertyChanged("ErrorCode");
        }
      }
    }

    public string BrandType
    {
      get { return _BrandType; }
      private set
      {
        if (value != _BrandType)
        {
          _BrandType = value;
          OnPropertyChanged("BrandType");
        }
      }
    }

    /// <summary>
    /// Asks the service control manager; throws when the service is not installed or cannot be
    /// asked.
    /// </summary>
    public ServiceControllerStatus GetServiceStatus()
    {
      ServiceController.Refresh();
      return ServiceController.Status;
    }

    public void StartService()
    {
      ServiceController.Start();
    }

    public void StopService()
    {
      ServiceController.Stop();
    }

    public void ShutDownServiceController()
    {
      ServiceController.Close();
    }
  }
}
