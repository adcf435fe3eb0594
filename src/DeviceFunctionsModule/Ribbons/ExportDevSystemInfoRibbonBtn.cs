/*
 * Ribbon button that exports maintenance system information from the current device into a file
 * the user chooses. The current device is set both by focus changes and by changes of the main
 * region's active views, and whichever event fires last decides it. Until one fires, the device
 * stays null and the command is disabled. The command is enabled only for an IWendySystem whose
 * current user holds the ReadEventLogs right, and it is re-queried when the device or its
 * OnlineState changes.
 */
using SystemLogExtensionExtended = SyvaTec.Services.SystemLog.SystemLogExtensionExtended;
using WendyBaseInterface.WendySystem;
using CommonUIInterface.BusyIndicator;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using CommonUIInterface.Regions;
using System.Windows;
using System.Collections.Specialized;
using CommonDeviceInterface.Device;
using System.ComponentModel;
using Prism.Commands;
using CommonUIInterfaces.I18n;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using CommonAdministrativeInterface.Settings;
using CommonUIInterface.GlobalResources;
using System.Windows.Media;
using DeviceUtilityConfigureModule;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperGROUP", 66)]
    public class ExportDevSystemInfoRibbonBtn : I18nRibbonItem
    {
        [Import]
        private IBusyIndicator _busyIndicator;
        private IDevice _currentDevice;
        public IDevice CurrentDevice
        {
            get { return _currentDevice; }
            set
            {
                // The weak OnlineState subscription moves from the old device to the new one, so
                // only the current device can trigger a CanExecute re-query.
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, nameof(_currentDevice.OnlineState));
                }

                _currentDevice = value;

                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, nameof(_currentDevice.OnlineState));
                }
            }
        }

        private readonly IObjectFocusManager _objectFocusManager;

        const string EXPORT_SYSTEM_INFO_SETTINGS_NAME = "ExportSystemLogsSettings";
        readonly IMainRegionWrapper mainRegionWrapper;
        private readonly DelegateCommand cmd;
        private readonly Lazy<ISettingsManager> settingsManager = new Lazy<ISettingsManager>(() => ServiceLocator.Current.GetInstance<ISettingsManager>());
        private readonly Lazy<Ii18nManager> i18nManager = new Lazy<Ii18nManager>(() => ServiceLocator.Current.GetInstance<Ii18nManager>());
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        [ImportingConstructor]
        public ExportDevSystemInfoRibbonBtn(IMainRegionWrapper mainRegionWrapper)
            :base("DeviceFunctionsModule", "lblExportMaintananceSystemInfo") 
        {
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            // No initial evaluation follows this subscription, so focus or view state already
            // present at construction is not picked up.
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, nameof(_objectFocusManager.FocusedObject));

            this.mainRegionWrapper = mainRegionWrapper;
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;

            LargeImage = grd["ico_people_worker_list"] as ImageSource;
            cmd = new DelegateCommand(ExportDevSystemInfo, CanExportDevSystemInfo);
            Command = cmd;

            Visibility = System.Windows.Visibility.Visible;
        }

        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            cmd.RaiseCanExecuteChanged();
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A view whose DataContext is not an IDevice sets CurrentDevice to null, and so does
            // having no active view.
            FrameworkElement view = (mainRegionWrapper.ActiveViews?.FirstOrDefault()) as FrameworkElement;
            if (view != null)
            {
                CurrentDevice = (view.DataContext as IDevice);
            }
            else
            {
                CurrentDevice = null;
            }
            cmd.RaiseCanExecuteChanged();
        }

        private bool CanExportDevSystemInfo()
        {
            if(CurrentDevice is IWendySystem system)
            {
                // A null current user yields false.
                return system.CurrentUser?.HasRightTo(UserRights.ReadEventLogs) ?? false;
            }
            return false;
        }

        private void ExportDevSystemInfo()
        {
            // This check guarantees that the cast to IWendySystem below succeeds and that the user
            // right still holds at the moment of execution.
            if (!CanExportDevSystemInfo()) return;

            // The default file name carries the current date and time to the minute in the pattern
            // yyyy-MM-dd_HH-mm, and the filter limits the dialog to .mssi files.
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = "System info files|*.mssi",
                FileName = "maintenance_system_info_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm")
            };

            var logSettings = settingsManager.Value.GetSettings<SystemLogExtensionExtended.ExportEventListSettings>(EXPORT_SYSTEM_INFO_SETTINGS_NAME);
            // The saved folder is used only if it still exists; otherwise the dialog keeps its own
            // default.
            if (logSettings != null && !string.IsNullOrEmpty(logSettings.LastExportPath) && Directory.Exists(logSettings.LastExportPath))
            {
                dialog.InitialDirectory = logSettings.LastExportPath;
            }

            if (dialog.ShowDialog() == false) return;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // The folder is saved before the export task is created, so it is remembered even
                // if creating the task fails.
                settingsManager.Value.SaveSettings(EXPORT_SYSTEM_INFO_SETTINGS_NAME, new SystemLogExtensionExtended.ExportEventListSettings
                {
                    LastExportPath = Path.GetDirectoryName(dialog.FileName)
                });

                // The wait cursor covers only this synchronous setup. The returned task is handed
                // to the busy indicator with a localized message, and the finally block resets the
                // cursor right after queuing.
                Task downloadTask = (CurrentDevice as IWendySystem).GetExportMaintenanceDataTask(dialog.FileName);

                var langDict = i18nManager.Value.GetResourceDictionary("SharedDictionaries_Gobal");
                _busyIndicator.QueueBusyTask(downloadTask, langDict["msgExportingMaintananceSystemInfo"]);
            }
            catch (Exception ex)
            {
                // An exception from saving settings, creating the task or queuing it is shown in
                // an error message box.
                Mouse.OverrideCursor = null;
                MessageBox.Show(ex.Message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

    }
}
