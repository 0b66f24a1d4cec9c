/*
 * Polls the receiver status service operation and mirrors the result into bindable properties:
 * listening state, incoming and outgoing byte totals with their formatted strings, and a list of
 * active connections. Each poll deserializes one status string and updates the scalar values
 * through setters that check for change. It then reconciles ActiveConnections in place by key:
 * connections no longer reported are removed, new ones are added, and the rest get an updated
 * association count. Bound views therefore keep their existing items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using Lanbero.RobotManager.Server.DataService;
using Lanbero.RobotManager.WebGUI.Code;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class DicomReceiverStatusViewModel : PollingDataServiceBasedViewModel<RobotManagerEntities>
    {
        private bool _IsListening;
        private ulong _IncomingBytes = 0ul;
        private ulong _OutgoingBytes = 0ul;

        private string _IncomingBytesString;
        private string _OutgoingBytesString;

        private int _DicomServerHash = 0;

        private MultiThreadObservableCollection<ActiveConnectionViewModel> _ActiveConnections = new MultiThreadObservableCollection<ActiveConnectionViewModel>();

        public DicomReceiverStatusViewModel(Uri dataServiceUri)
            : base(dataServiceUri)
        {
            // Sets the polling period used by the base class to 800 ms.
            UpdateIntervalInMs = 800;

            // The byte setters refresh these strings only on a change, and the counters start at
            // 0. Seeding the strings here matters because a first poll reporting 0 would otherwise
            // leave them empty.
            IncomingBytesString = BytesFormater.FormatBytes(0);
            OutgoingBytesString = BytesFormater.FormatBytes(0);
        }

        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);
            // Polling is skipped while the client runs locally and the server is not running.
            cancelRequest |= (RobotManagerClient.IsRunningLocal && RobotManagerClient.IsServerRunning == false);
        }

        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            requests.Add(RemoteDatabase.CreateQuery<string>("GetDicomReceiverStatus"));
        }

        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            if (response.Query.RequestUri.AbsoluteUri.Contains("GetDicomReceiverStatus"))
            {
                var result = response.Cast<string>().FirstOrDefault();
                // A null or empty result returns early and keeps the previous status and
                // connections.
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }
                var reciverStatus = result.DataContractDeserializeString<DicomReceiverStatusDTO>();

                //Update the general receiver status
                IsListening = reciverStatus.IsListening;
                IncomingBytes = reciverStatus.IncomingBytes;
                OutgoingBytes = reciverStatus.OutgoingBytes;

                //Connections are identified by a combination of CallingAE, RemoteHost and LocalPort
                var reveivedConnections =
                    reciverStatus.ActiveConnections.GroupBy(con => String.Format("{0}@{1}:{2}", con.CallingAE, con.RemoteHost, con.LocalPort));

                // Iterates a copy so that connections can be removed from the live collection
                // during the loop. A connection is matched by comparing its Title with the group
                // keys.
                foreach (var connection in ActiveConnections.ToList())
                {
                    if (!reveivedConnections.Any(group => group.Key == connection.Title))
                    {
                        //Received connections don't contain this active connection, it must have gone away..
                        ActiveConnections.Remove(connection);
                    }
                }

                // Example: two associations with CallingAE X from hostA on local port 5000 form
                // one group keyed "X@hostA:5000" with a count of 2. That key becomes the
                // connection's Title.
                foreach (var connectionGroup in reveivedConnections)
                {
                    var activeConnection = ActiveConnections.Where(con => con.Title == connectionGroup.Key).FirstOrDefault();
                    
                    if(activeConnection==null)
                    {
                        // A new entry takes its AE titles, host and port from the group's first
                        // element, and its association count from the group size.
                        activeConnection = new ActiveConnectionViewModel()
                        {
                            CalledAE = connectionGroup.ElementAt(0).CalledAE,
                            CallingAE = connectionGroup.ElementAt(0).CallingAE,
                            RemoteHost = connectionGroup.ElementAt(0).RemoteHost,
                            LocalPort = connectionGroup.ElementAt(0).LocalPort,
                            ActiveAssociationsCount = connectionGroup.Count(),
                            // Last, because the CallingAE and RemoteHost setters write a Title too.
                            Title = connectionGroup.Key
                        };

                        ActiveConnections.Add(activeConnection);
                    }
                    else
                    {
                        // An existing entry keeps its other fields and gets only a new count, so
                        // the same object stays in the collection.
                        activeConnection.ActiveAssociationsCount = connectionGroup.Count();
                    }
                }
            }
        }


        public bool IsListening 
        {
            get { return _IsListening; }
            set
            {
                if (value != _IsListening)
                {
                    _IsListening = value;
                    OnPropertyChanged("IsListening");
                }
            }
        }

        public ulong IncomingBytes
        {
            get { return _IncomingBytes; }
            set
            {
                if (value != _IncomingBytes)
                {
                    _IncomingBytes = value;
                    OnPropertyChanged("IncomingBytes");

                    // The formatted string changes only when the numeric total changes.
                    // OutgoingBytes follows the same pattern.
                    IncomingBytesString = BytesFormater.FormatBytes(value);
                }
            }
        }

        public string IncomingBytesString
        {
            get { return _IncomingBytesString; }
            private set
            {
                if (value != _IncomingBytesString)
                {
                    _IncomingBytesString = value;
                    OnPropertyChanged("IncomingBytesString");
                }
            }
        }

        public ulong OutgoingBytes
        {
            get { return _OutgoingBytes; }
            set
            {
                if (value != _OutgoingBytes)
                {
                    _OutgoingBytes = value;
                    OnPropertyChanged("OutgoingBytes");

                    OutgoingBytesString = BytesFormater.FormatBytes(value);
                }
            }
        }

        public string OutgoingBytesString
        {
            get { return _OutgoingBytesString; }
            private set
            {
                if (value != _OutgoingBytesString)
                {
                    _OutgoingBytesString = value;
                    OnPropertyChanged("OutgoingBytesString");
                }
            }
        }

        public int DicomServerHash 
        { 
            get { return _DicomServerHash; }
            set
            {
                if(value != _DicomServerHash)
                {
                    _DicomServerHash = value;
                    OnPropertyChanged("DicomServerHash");
                }
            }
        }

        /// <summary>
        /// Exposed as an ObservableCollection for binding. Its items change only through the
        /// reconciliation in OnResponseReceived.
        /// </summary>
        public ObservableCollection<ActiveConnectionViewModel> ActiveConnections
        {
            get { return _ActiveConnections; }
        }

    }
}
