/*
 * Edits the password printout settings: the template folder, the letter count and the selected
 * printer. Each refresh fetches the Values table, the PasswordPrinter rows and a GetLocalPrinters
 * query. Values responses refill the two string properties, whose setters write changes back
 * through SetValue. Printer responses refill a tracked collection shown through a
 * ListCollectionView, and moving its current item marks exactly that printer as selected. The
 * shared EnvironmentViewModel must exist before construction.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Windows.Data;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class EncryptionConfigViewModel : DataServiceBasedViewModel<RobotManagerEntities>
    {
        private string _PasswordPrintoutTemplateFolder;
        
        private string _PasswordLetterCount;
        
        private DataServiceCollection<Values> Values { get; set; }
        /// <summary>
        /// Tracking collection of printer rows; PasswordPrinters wraps it so the UI gets a current
        /// item.
        /// </summary>
        private DataServiceCollection<PasswordPrinter> PasswordPrinterModels { get; set; }

        public EncryptionConfigViewModel(Uri serviceUri) : base(serviceUri)
        {
            Values = new DataServiceCollection<Values>(RemoteDatabase);
            PasswordPrinterModels = new DataServiceCollection<PasswordPrinter>(RemoteDatabase);
            PasswordPrinters = new ListCollectionView(PasswordPrinterModels);
            PasswordPrinters.CurrentChanged += new EventHandler(SelectedPasswordPrinterChanged);
            // Throws unless the shared EnvironmentViewModel was created first.
            EnvironmentViewModel = EnvironmentViewModel.GetInstance();
        }

        /// <summary>
        /// Leaves IsSelected true on the current printer only; when no item is current, every
        /// printer ends up false.
        /// </summary>
        void SelectedPasswordPrinterChanged(object sender, EventArgs e)
        {
            var newCurrentPrinter = PasswordPrinters.CurrentItem as PasswordPrinter;
            foreach (var printer in PasswordPrinters.Cast<PasswordPrinter>())
            {
                var isSelected = printer == newCurrentPrinter;
                if (printer.IsSelected != isSelected) // prevent unnecessary binder update
                {
                    printer.IsSelected = isSelected;
                }
            }
        }

        private log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(ClientConfigViewModel));

        /// <summary>
        /// Cancels when the client runs locally and the local server is down, keeping any cancel
        /// the base already requested.
        /// </summary>
        protected override void OnBeforeRefresh(ref bool cancelRequest)
        {
            base.OnBeforeRefresh(ref cancelRequest);
            cancelRequest = cancelRequest || RobotManagerClient.IsRunningLocal == true
                            && RobotManagerClient.IsServerRunning == false;
        }
        protected override void FillQueryBatch(List<DataServiceRequest> requests)
        {
            requests.Add(RemoteDatabase.Values);
            requests.Add(RemoteDatabase.PasswordPrinter);
            requests.Add(RemoteDatabase.CreateQuery<bool>("GetLocalPrinters"));
        }

        protected override void OnResponseReceived(QueryOperationResponse response)
        {
            if (response.Query.ElementType == typeof(Values))
            {
                AddNewItemsToList(response, Values);
                // Assigned through the setters, so a polled value that differs from the field is
                // also sent back through SetValue.
                PasswordPrintoutTemplateFolder = RemoteDatabase.GetValue("PasswordPrintoutTemplateFolder");
                PasswordLetterCount = RemoteDatabase.GetValue("PasswordLetterCount");
            }

            if (response.Query.ElementType == typeof(PasswordPrinter))
            {
                // Runs on the UI thread because it changes the collection the bound view wraps.
                Action responseAction = delegate
                {
                    AddNewItemsToList(response, PasswordPrinterModels);
                    // The current item follows the printer stored as selected; if none is, the
                    // first becomes current, which SelectedPasswordPrinterChanged then marks
                    // selected.
                    var selected = PasswordPrinterModels.FirstOrDefault(p => p.IsSelected);
                    if (selected != null)
                    {
                        PasswordPrinters.MoveCurrentTo(selected);
                    }
                    if (PasswordPrinters.CurrentItem == null)
                    {
                        PasswordPrinters.MoveCurrentToFirst();
                    }
                };
                Lanbero.RobotManager.WebGUI.RobotManagerApp.InvokeOnUIThread(responseAction);

            }
        }

        #region Bindings

        #region PasswordLetterCount
        /// <summary>
        /// Kept as text, as stored; real changes are written back at once.
        /// </summary>
        public string PasswordLetterCount
        {
            get
            {
                return _PasswordLetterCount;
            }
            set
            {
                if (value != _PasswordLetterCount)
                {
                    _PasswordLetterCount = value;
                    RemoteDatabase.SetValue("PasswordLetterCount", value);
                    OnPropertyChanged("PasswordLetterCount");
                }
            }
        }
        #endregion

        #region PasswordPrintoutTemplateFolder
        public string PasswordPrintoutTemplateFolder
        {
            get
            {
                return _PasswordPrintoutTemplateFolder;
            }
            set
            {
                if (value != _PasswordPrintoutTemplateFolder)
                {
                    _PasswordPrintoutTemplateFolder = value;
                    RemoteDatabase.SetValue("PasswordPrintoutTemplateFolder", value);
                    OnPropertyChanged("PasswordPrintoutTemplateFolder");
                }
            }
        }
        #endregion
        
        public EnvironmentViewModel EnvironmentViewModel
        {
            get;
            private set;
        }

        public ListCollectionView PasswordPrinters { get; private set; }
        #endregion
    }
}
