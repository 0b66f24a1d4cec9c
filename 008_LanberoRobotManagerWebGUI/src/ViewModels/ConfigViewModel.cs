/*
 * Builds the configuration screen's model: it creates one sub view model per settings page, wraps
 * each in a CategoryItem inside a ListCollectionView, and keeps those items' text and enabled
 * state in step with the shared EnvironmentViewModel. The constructor fixes the order: sub view
 * models first, then the environment singleton, then the category list that refers to both, then
 * the localized strings, and finally a Refresh on every page. After construction, only environment
 * property changes alter the categories, by enabling, disabling or relabelling the existing items
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Data;
using WPFLocalizeExtension.Engine;
using Lanbero.RobotManager.WebGUI.Properties;
using System.Windows.Media.Imaging;
using Lanbero.RobotManager.WebGUI.Code;
using System.ComponentModel;
using System.Windows;
using System.Runtime.InteropServices;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    /// <summary>
    /// This ViewModel acts as a wrapper for all other configuration ViewModels:
    /// 
    /// The sub-ViewModels gets instantiated and arranged by category(-item)-wise display.
    /// 
    /// The ConfigView uses this class for display as well.
    /// </summary>
    public class ConfigViewModel : ViewModelBase
    {
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Throws before creating anything when dataServiceUri is null; robotDeviceStatusViewModel
        /// is handed on to DeviceConfigViewModel without a check here.
        /// </summary>
        public ConfigViewModel(RobotDeviceSystemStatusViewModel robotDeviceStatusViewModel, Uri dataServiceUri)
        {
            if (dataServiceUri == null)
            {
                throw new ArgumentNullException("dataServiceUri");
            }

            // All sub view models must exist before BuildCategoryList runs, because each
            // CategoryItem stores the reference the property holds at that moment; reassigning a
            // property later would not update its item.
            GeneralConfigViewModel = new GeneralConfigViewModel(dataServiceUri);
            DeviceConfigViewModel = new DeviceConfigViewModel(robotDeviceStatusViewModel, dataServiceUri);
            EncryptionConfigViewModel = new EncryptionConfigViewModel(dataServiceUri);
            AETitleConfigViewModel = new AETitleConfigViewModel(dataServiceUri);
            ClientConfigViewModel = new ClientConfigViewModel(dataServiceUri);
            PatientMediumConfigViewModel = new PatientMediumConfigViewModel(dataServiceUri);
            CollectionMediumConfigViewModel = new CollectionMediumConfigViewModel(dataServiceUri);
            BackupMediumConfigViewModel = new BackupMediumConfigViewModel(dataServiceUri);

            // BuildCategoryList reads the license and client-mode flags from the environment, so
            // it has to be assigned first; the subscription applies later license, client-mode and
            // language changes to the category items.
            EnvironmentViewModel = EnvironmentViewModel.GetInstance();
            EnvironmentViewModel.PropertyChanged += new PropertyChangedEventHandler(EnvironmentPropertyChanged);

            // Categories wraps the List returned by BuildCategoryList, and
            // EnvironmentPropertyChanged casts SourceCollection back to List<CategoryItem>, so the
            // source has to stay that List.
            Categories = new ListCollectionView(BuildCategoryList());

            // Names, titles and descriptions are filled in only now, after the items exist; the
            // lookups by Name in EnvironmentPropertyChanged depend on these strings.
            LoadCategoryStrings();

            // Refreshes run last, so every sub view model and the category list already exist when
            // loading starts; all pages load at once rather than when a page is selected.
            GeneralConfigViewModel.Refresh();
            DeviceConfigViewModel.Refresh();
            EncryptionConfigViewModel.Refresh();
            AETitleConfigViewModel.Refresh();
            ClientConfigViewModel.Refresh();
            PatientMediumConfigViewModel.Refresh();
            CollectionMediumConfigViewModel.Refresh();
            BackupMediumConfigViewModel.Refresh();
            EnvironmentViewModel.Refresh();
        }

        /// <summary>
        /// Reacts to three environment properties and ignores all others. Items are found by
        /// comparing their Name with the localized short title, so the lookup relies on
        /// LoadCategoryStrings having run for the language now in effect.
        /// </summary>
        void EnvironmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The backup medium page follows the license: licensed gives IsEnabled true and
            // InactivityVisibility Collapsed, unlicensed gives IsEnabled false and Visible.
            if (e.PropertyName == "IsBackupMediumSupportLicensed")
            {
                CategoryItem ci = (Categories.SourceCollection as List<CategoryItem>).FirstOrDefault(i => i.Name == Globalization.GetLocalizedString("ConfigCategoryItemBackupMediumTitleShort"));
                ci.IsEnabled = EnvironmentViewModel.IsBackupMediumSupportLicensed;
                ci.InactivityVisibility = EnvironmentViewModel.IsBackupMediumSupportLicensed ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                // The items are changed in place, so a change notification for Categories is
                // raised to make bindings re-read them.
                OnPropertyChanged("Categories");
            }
            // Single-client mode disables both the patient medium and collection medium pages and
            // makes their InactivityVisibility Visible; leaving it enables them again.
            if (e.PropertyName == "IsSingleClientModeActive")
            {
                CategoryItem ci = (Categories.SourceCollection as List<CategoryItem>).FirstOrDefault(i => i.Name == Globalization.GetLocalizedString("ConfigCategoryItemPatientMediumTitleShort"));
                ci.IsEnabled = !EnvironmentViewModel.IsSingleClientModeActive;
                ci.InactivityVisibility = EnvironmentViewModel.IsSingleClientModeActive ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                ci = (Categories.SourceCollection as List<CategoryItem>).FirstOrDefault(i => i.Name == Globalization.GetLocalizedString("ConfigCategoryItemCollectionMediumTitleShort"));
                ci.IsEnabled = !EnvironmentViewModel.IsSingleClientModeActive;
                ci.InactivityVisibility = EnvironmentViewModel.IsSingleClientModeActive ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                OnPropertyChanged("Categories");

                // Entering single-client mode also releases the AE title assignments; leaving it
                // calls nothing to restore them.
                if (EnvironmentViewModel.IsSingleClientModeActive)
                {
                    AETitleConfigViewModel.ReleaseAETitleAssignments();
                }
            }
            // A language switch relabels every item; enabled states are left as they are.
            if (e.PropertyName == "LanguageSelection")
            {
                LoadCategoryStrings();
                OnPropertyChanged("Categories");
            }
        }

        /// <summary>
        /// Chooses the display strings by the type of each item's ViewModel rather than by
        /// position, so reordering BuildCategoryList cannot mix up labels. Each category uses three
        /// resource keys: a short title that also serves as the lookup key in
        /// EnvironmentPropertyChanged, a long title and remarks. An item whose ViewModel matches
        /// none of the types keeps its strings unchanged.
        /// </summary>
        private void LoadCategoryStrings()
        {
            foreach (CategoryItem item in Categories)
            {
                if (item.ViewModel is GeneralConfigViewModel)
                {
                    item.Name = Globalization.GetLocalizedString("ConfigCategoryItemGeneralTitleShort");
                    item.Title = Globalization.GetLocalizedString("ConfigCategoryItemGeneralTitleLong");
                    item.Description = Globalization.GetLocalizedString("ConfigCategoryItemGeneralRemarks");
                }
                if (item.ViewModel is DeviceConfigViewModel)
                {
                    item.Name = Globalization.GetLocalizedString("ConfigCategoryItemDevicesTitleShort");
                    item.Title = Globalization.GetLocalizedString("ConfigCategoryItemDevicesTitleLong");
                    item.Description = Globalization.GetLocalizedString("ConfigCategoryItemDevicesRemarks");
                }
                if (item.ViewModel is ClientConfigViewModel)
                {
                    item.Name = Globalization.GetLocalizedString("ConfigCategoryItemClientsTitleShort");
                    item.Title = Globalization.GetLocalizedString("ConfigCategoryItemClientsTitleLong");
                    item.Description = Globalization.GetLocalizedString("ConfigCategoryItemClientsRemarks");
                }
                if (item.ViewModel is AETitleConfigViewModel)
                {
                    item.Name = Globalization.GetLocalizedString("ConfigCategoryItemDicomEntitiesTitleShort");
                    item.Title = Globalization.GetLocalizedString("ConfigCategoryItemDicomEntitiesTitleLong");
                    item.Description = Globalization.GetLocalizedString("ConfigCategoryItemDicomEntitiesRemarks");
                }
                if (item.ViewModel is EncryptionConfigViewModel)
                {
                    item.Name = Globalization.GetLocalizedString("ConfigCategoryItemEncryptionTitleShort");
                    item.Title = Globalization.GetLocalizedString("ConfigCategoryItemEncryptionTitleLong");
                    item.Description = Globalization.GetLocalizedString("ConfigCategoryItemEncryptionRemarks");
                }
                if (item.ViewModel is PatientMediumConfigViewModel)
                {
                    item.Name = Globalization.GetLocalizedString("ConfigCategoryItemPatientMediumTitleShort");
                    item.Title = Globalization.GetLocalizedString("ConfigCategoryItemPatientMediumTitleLong");
                    item.Description = Globalization.GetLocalizedString("ConfigCategoryItemPatientMediumRemarks");
                }
                if (item.ViewModel is CollectionMediumConfigViewModel)
                {
                    item.Name = Globalization.GetLocalizedString("ConfigCategoryItemCollectionMediumTitleShort");
                    item.Title = Globalization.GetLocalizedString("ConfigCategoryItemCollectionMediumTitleLong");
                    item.Description = Globalization.GetLocalizedString("ConfigCategoryItemCollectionMediumRemarks");
                }
                if (item.ViewModel is BackupMediumConfigViewModel)
                {
                    item.Name = Globalization.GetLocalizedString("ConfigCategoryItemBackupMediumTitleShort");
                    item.Title = Globalization.GetLocalizedString("ConfigCategoryItemBackupMediumTitleLong");
                    item.Description = Globalization.GetLocalizedString("ConfigCategoryItemBackupMediumRemarks");
                }
            }
        }

        /// <summary>
        /// Creates the eight items in display order, given by TabIndex 0 to 7. The first five pages
        /// always start enabled. Patient and collection medium start enabled only when multi-client
        /// support is both licensed and active, and backup medium only when licensed. For every
        /// item InactivityVisibility is the opposite of IsEnabled: enabled gives Collapsed,
        /// disabled gives Visible. After construction these states are changed only by
        /// EnvironmentPropertyChanged, which keys the two client-dependent pages on single-client
        /// mode instead.
        /// </summary>
        private List<CategoryItem> BuildCategoryList()
        {
            List<CategoryItem> categoryItemList;
            categoryItemList = new List<CategoryItem>();

            // Converts a GDI+ Bitmap from the resources into a WPF BitmapSource through a GDI
            // bitmap handle; Int32Rect.Empty takes the whole image. A null resource yields a null
            // Icon rather than an exception.
            Func<Bitmap, BitmapSource> toImageSource = (bitmap) =>
            {
                if (bitmap != null)
                {
                    IntPtr hBitmap = bitmap.GetHbitmap();
                    try
                    {
                        BitmapSource result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        return result;
                    }
                    finally
                    {
                        DeleteObject(hBitmap);
                    }
                }
                return null;
            };

            categoryItemList.Add(new CategoryItem()
                {
                    Icon = toImageSource(Properties.Resources.Mini_PACS),
                    ViewModel = GeneralConfigViewModel,
                    TabIndex = 0,
                    IsEnabled = true,
                    InactivityVisibility = Visibility.Collapsed
                });

            categoryItemList.Add(new CategoryItem()
                {
                    Icon = toImageSource(Properties.Resources.Robot_Manager),
                    ViewModel = DeviceConfigViewModel,
                    TabIndex = 1,
                    IsEnabled = true,
                    InactivityVisibility = Visibility.Collapsed
                });

            categoryItemList.Add(new CategoryItem()
                {
                    Icon = toImageSource(Properties.Resources.Patientenverwaltung),
                    ViewModel = ClientConfigViewModel,
                    TabIndex = 2,
                    IsEnabled = true,
                    InactivityVisibility = Visibility.Collapsed
                });

            categoryItemList.Add(new CategoryItem()
                {
                    Icon = toImageSource(Properties.Resources.Bildbetrachtung),
                    ViewModel = AETitleConfigViewModel,
                    TabIndex = 3,
                    IsEnabled = true,
                    InactivityVisibility = Visibility.Collapsed
                });

            categoryItemList.Add(new CategoryItem()
                {
                    Icon = toImageSource(Properties.Resources.worklist_management),
                    ViewModel = EncryptionConfigViewModel,
                    TabIndex = 4,
                    IsEnabled = true,
                    InactivityVisibility = Visibility.Collapsed
                });

            // Example: licensed but not in multi-client mode gives true && false, so IsEnabled is
            // false and InactivityVisibility is Visible.
            categoryItemList.Add(new CategoryItem()
                {
                    Icon = toImageSource(Properties.Resources.PatientenCD),
                    ViewModel = PatientMediumConfigViewModel,
                    TabIndex = 5,
                    IsEnabled = EnvironmentViewModel.IsMultiClientSupportLicensed && EnvironmentViewModel.IsMultiClientModeActive,
                    InactivityVisibility = (EnvironmentViewModel.IsMultiClientSupportLicensed && EnvironmentViewModel.IsMultiClientModeActive) ? Visibility.Collapsed : Visibility.Visible
                });

            categoryItemList.Add(new CategoryItem()
                {
                    Icon = toImageSource(Properties.Resources.RM_Patient_Collection),
                    ViewModel = CollectionMediumConfigViewModel,
                    TabIndex = 6,
                    IsEnabled = EnvironmentViewModel.IsMultiClientSupportLicensed && EnvironmentViewModel.IsMultiClientModeActive,
                    InactivityVisibility = (EnvironmentViewModel.IsMultiClientSupportLicensed && EnvironmentViewModel.IsMultiClientModeActive) ? Visibility.Collapsed : Visibility.Visible
                });

            categoryItemList.Add(new CategoryItem()
                {
                    Icon = toImageSource(Properties.Resources.RM_Archive_CD),
                    ViewModel = BackupMediumConfigViewModel,
                    TabIndex = 7,
                    IsEnabled = EnvironmentViewModel.IsBackupMediumSupportLicensed,
                    InactivityVisibility = EnvironmentViewModel.IsBackupMediumSupportLicensed ? Visibility.Collapsed : Visibility.Visible
                });

            return categoryItemList;
        }

        public GeneralConfigViewModel GeneralConfigViewModel { get; private set; }
        public EncryptionConfigViewModel EncryptionConfigViewModel { get; private set; }
        public ClientConfigViewModel ClientConfigViewModel { get; private set; }
        public AETitleConfigViewModel AETitleConfigViewModel { get; private set; }
        public PatientMediumConfigViewModel PatientMediumConfigViewModel { get; private set; }
        public CollectionMediumConfigViewModel CollectionMediumConfigViewModel { get; private set; }
        public BackupMediumConfigViewModel BackupMediumConfigViewModel { get; private set; }
        public DeviceConfigViewModel DeviceConfigViewModel { get; private set; }
        public ListCollectionView Categories { get; private set; }
        public EnvironmentViewModel EnvironmentViewModel { get; private set; }
    }
}
