/*
 * Wraps one DeviceBin for binding. Model property changes become its own notifications, with
 * IsInput and IsOutput renamed to CanActAsInput and CanActAsOutput, and the medium selector's
 * visibility is derived from the bin's role. SelectAsOutputCommand makes this bin its device's
 * single output bin by writing IsCurrentRoleOutput on every bin; those model changes flow back
 * through OnModelPropertyChanged to refresh the view.
 */
using System.ComponentModel;
using Lanbero.RobotManager.WebGUI.Code;
using MVVMFramework.Command;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using System.Windows;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class DeviceBinViewModel : ViewModelBase<DeviceBin>
    {
        private DelegateCommand _SelectAsOutputCommand;
        /// <summary>
        /// Name of the last model property handled, read through LastChangedPropertyName.
        /// </summary>
        private string _LastChangedProperty;

        /// <summary>
        /// Both visibilities start Hidden; only MediumSelectorVisibility is recomputed in this
        /// class.
        /// </summary>
        private Visibility _MediumSelectorVisibility = Visibility.Hidden;

        private Visibility _SelectAsOutputVisibility = Visibility.Hidden;

        public DeviceBinViewModel(DeviceBin deviceBin) : base(deviceBin)
        {
        }

        /// <summary>
        /// DeviceBinId returns early, so it raises nothing and is not recorded as the last changed
        /// property.
        /// </summary>
        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnModelPropertyChanged(sender, e);
            
            switch (e.PropertyName)
            {
                case("DeviceBinId"):
                    // do nothing
                    return;
                case("IsInput"):
                    OnPropertyChanged("CanActAsInput");
                    break;
                case("IsOutput"):
                    OnPropertyChanged("CanActAsOutput");
                    break;
                case("IsCurrentRoleOutput"):
                    // Visible only when IsInput is true and IsCurrentRoleOutput is false; any
                    // other pair gives Hidden.
                    MediumSelectorVisibility = CanActAsInput && !Model.IsCurrentRoleOutput ? Visibility.Visible : Visibility.Hidden;
                    OnPropertyChanged("IsCurrentRoleOutput");
                    break;   
                default:
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
            _LastChangedProperty = e.PropertyName;
        }
        #region Bindings
        public MediaSizeType LoadedMediaSizeType
        {
            get
            {
                return Model.LoadedMediaSizeType;
            }

            // Writes only a different value; the view learns of it through the default case in
            // OnModelPropertyChanged.
            set
            {
                if (value != Model.LoadedMediaSizeType)
                {
                    Model.LoadedMediaSizeType = value;
                }
            }
        }
        
        public int BinNumber
        {
            get
            {
                return Model.BinNumber;
            }
        }
        
        public Device Device
        {
            get
            {
                return Model.Device;
            }
        }

        public bool CanActAsInput
        {
            get
            {
                return Model.IsInput;
            }            
        }
        
        public bool CanActAsOutput
        {
            get
            {
                return Model.IsOutput;
            }            
        }
        
        public string Description
        {
            get
            {
                return Model.Description;
            }
        }

        #region IsCurrentRole
        /// <summary>
        /// Writes to the model only on change; the model's notification then drives
        /// MediumSelectorVisibility.
        /// </summary>
        public bool IsCurrentRoleOutput
        {
            get
            {
                return Model.IsCurrentRoleOutput;
            }
            set
            {
                if (value != Model.IsCurrentRoleOutput)
                {
                    Model.IsCurrentRoleOutput = value;
                }
            }
        }
        #endregion

        public Visibility MediumSelectorVisibility
        {
            get
            {
                return _MediumSelectorVisibility;
            }
            set
            {
                if (value != _MediumSelectorVisibility)
                {
                    _MediumSelectorVisibility = value;
                    OnPropertyChanged("MediumSelectorVisibility");
                }
            }
        }

        public Visibility SelectAsOutputVisibility
        {
            get
            {
                return _SelectAsOutputVisibility;
            }
            set
            {
                if (value != _SelectAsOutputVisibility)
                {
                    _SelectAsOutputVisibility = value;
                    OnPropertyChanged("SelectAsOutputVisibility");
                }
            }
        }

        /// <summary>
        /// Created once on first read; executable only for an output-capable bin that is not
        /// already the output.
        /// </summary>
        public DelegateCommand SelectAsOutputCommand
        {
            get
            {
                return _SelectAsOutputCommand ??
                       (_SelectAsOutputCommand = new DelegateCommand(delegate()
                       {
                           if (Device != null)
                           {
                               // Every bin of the device is set, so afterwards exactly this bin is
                               // output; each change reaches its own view model through
                               // OnModelPropertyChanged.
                               foreach (var matchingBin in Device.DeviceBins)
                               {
                                   matchingBin.IsCurrentRoleOutput = matchingBin == this.Model;
                               }
                           }
                           else
                           {
                               // This situation may arise when a DeviceBin is intentionally separated from its Device for
                               // display purposes (like in the case of the NoWrinkleSideBySide).  Just set the local
                               // DeviceBin to be the output bin.  THE ON-SCREEN DATA WILL NOT BE RESTORED A REFRESH, 
                               // SO MAKE SURE THAT you call <tt>Model.Device.Save()</tt> if you want to replace the data.
                               IsCurrentRoleOutput = true;
                           }
                       },
                                                                () => this.CanActAsOutput && ! this.IsCurrentRoleOutput));
            }
        }
     
        /// <summary>
        /// Lets code in the assembly see which model property changed last; null until the first
        /// change.
        /// </summary>
        internal string LastChangedPropertyName
        {
            get
            {
                return _LastChangedProperty;
            }

        }
        #endregion
    }
}
