/*
 * Wraps a Device entity for binding and turns its bins into per-bin view models ordered by
 * BinNumber, then decides which bin controls are shown. A device with exactly one bin is treated
 * as a local drive. Any other count goes through the robot rules, which pick or keep a single
 * output bin and show medium selectors only on input-capable bins that aren't the output. The
 * device's image bytes are decoded as PNG once, at construction. Model property changes are
 * re-raised under the same name so the pass-through properties refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class DeviceViewModel : ViewModelBase<Device>
    {
        /// <summary>
        /// Backing list for DeviceBins. It is filled completely in the constructor, so the
        /// visibility rules see every bin before the view is used.
        /// </summary>
        private List<DeviceBinViewModel> DeviceBinViewModels { get; set; }

        public DeviceViewModel(Device device)
            : base(device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            
            DeviceBinViewModels = new List<DeviceBinViewModel>();
            // Sorting by BinNumber makes index 0 the lowest-numbered bin, which the one-bin case
            // reads.
            foreach(var bin in device.DeviceBins.OrderBy(b => b.BinNumber).ToList())
            {
                DeviceBinViewModels.Add(new DeviceBinViewModel(bin));
            }
            DeviceBins = new ListCollectionView(DeviceBinViewModels);

            // A device with no bins also takes the robot branch, where the loops then do nothing.
            if (DeviceBins.Count == 1)
            {
                 ApplyLocalDriveBinUiLogic();
            }
            else
            {
                 ApplyRobotDeviceBinUiLogic();
            }

            // Any failure while decoding leaves Image null rather than failing construction,
            // including null or non-PNG bytes and an image without frames.
            try
            {
                var ms = new MemoryStream(Model.Image);
                var imageDecoder = new PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                var image = imageDecoder.Frames[0];
                Image = image;
            }
            catch(Exception)
            {
                Image = null;
            }
        }

        private void ApplyLocalDriveBinUiLogic()
        {
            var localDriveBin = DeviceBinViewModels[0];

            localDriveBin.MediumSelectorVisibility = Visibility.Visible;
            localDriveBin.SelectAsOutputVisibility = Visibility.Hidden;
        }
        
        private void ApplyRobotDeviceBinUiLogic()
        {
            var validInputs = DeviceBinViewModels.Where(bin => bin.CanActAsInput).OrderBy(bin => bin.BinNumber).ToList();
            
            var validOutputs = DeviceBinViewModels.Where(bin => bin.CanActAsOutput).OrderBy(bin => bin.BinNumber).ToList();

            // With exactly one output-capable bin there is nothing to choose. That bin is flagged
            // as output, bins flagged as output hide their medium selector, and no bin offers
            // select-as-output.
            if (validOutputs.Count == 1)
            {
                var output = validOutputs.First();
                output.IsCurrentRoleOutput = true;
                
                foreach (var bin in DeviceBinViewModels)
                {
                    bin.MediumSelectorVisibility = bin.IsCurrentRoleOutput ? Visibility.Hidden : Visibility.Visible;
                    bin.SelectAsOutputVisibility = Visibility.Hidden;
                }
            }
            else
            {

                // Keeps only the first bin already flagged as output and clears the flag on the
                // others, so at most one output remains; if none is flagged, none is set here.
                var currentOutput = DeviceBinViewModels.FirstOrDefault(bin => bin.IsCurrentRoleOutput);
                if (currentOutput != null)
                {
                    foreach (var bin in DeviceBinViewModels)
                    {
                        bin.IsCurrentRoleOutput = (currentOutput == bin);
                    }
                }

                // Example: bin 1 is input-only, bin 2 is input and output, and bin 3 is
                // output-only and flagged. Bins 1 and 2 show the medium selector, and bins 2 and 3
                // show select-as-output.
                foreach (var bin in DeviceBinViewModels)
                {
                    bin.MediumSelectorVisibility = !bin.IsCurrentRoleOutput && bin.CanActAsInput ? Visibility.Visible : Visibility.Hidden;
                    bin.SelectAsOutputVisibility = bin.CanActAsOutput ? Visibility.Visible : Visibility.Hidden;
                }

            }
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnModelPropertyChanged(sender, e);
            var propertyName = e.PropertyName;
            // Raises the model's property name on this view model, which refreshes bindings
            // because the exposed properties use the model's names.
            OnPropertyChanged(propertyName);


        }

        public int DeviceId
        {
            get { return Model.DeviceId; }
        }
        public string Description
        {
            get { return Model.Description; }
        }
        public string Type
        {
            get { return Model.Type; }
        }
        public BitmapSource Image { get; private set; }

        public ListCollectionView DeviceBins { get; private set; }

        public bool IsSelected
        {
            get { return Model.IsSelected; }

        }

        public DateTime CreatedDate
        {
            get { return Model.CreatedDate.Value; }
        }

        public DateTime LastModifiedDate
        {
            get { return Model.LastModifiedDate; }
        }

        public string Brandtype
        {
            get { return Model.Brandtype; }
        }

        public bool IsVisible
        {
            get { return Model.IsVisible; }
        }

        
    }
}
