/*
 * Provides a ribbon button that starts a firmware downgrade for the device the user is working on.
 * The tracked device comes from two sources: a change of the focus manager's FocusedObject, and a
 * change of the main region's active views, where the first active view's DataContext is used.
 * Whichever of these fires last decides the device. Each of these changes, and each OnlineState
 * change on the tracked device, re-queries the command's can-execute state. Running the command
 * asks the bootloader manager for a downgrade bootloader and hands the device to it.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using Prism.Commands;
using WendyBaseInterface;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperGROUP", 45)]
    public class DowngradeFirmwareRibbonBtn : I18nRibbonItem
    {
        #region Imports

        /// <summary>
        /// Imports the bootloader manager
        /// </summary>
        [Import]
        private IBootLoaderManager _bootLoaderManager;

        /// <summary>
        /// Imports the global busy indicator
        /// </summary>
        [Import]
        private IBusyIndicator _busyIndicator;

        /// <summary>
        /// Import the global service mode manager
        /// </summary>
        [Import]
        private IServiceModeManager _serviceModeManager;

        #endregion //Imports


        /// <summary>
        /// Resolved through the service locator rather than imported; its FocusedObject changes
        /// feed CurrentDevice through OnFocusDeviceChanged.
        /// </summary>
        private readonly IObjectFocusManager _objectFocusManager;

        private readonly IMainRegionWrapper mainRegionWrapper;
        /// <summary>
        /// The button's command; its can-execute is CanUpdateFirmware, so every input that check
        /// reads must be followed by RaiseCanExecuteChanged or the button keeps a stale enabled
        /// state.
        /// </summary>
        private readonly DelegateCommand cmd;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private IDevice _currentDevice;

        [ImportingConstructor]
        public DowngradeFirmwareRibbonBtn(IMainRegionWrapper mainRegionWrapper) : base("DeviceFunctionsModule", "lblDowngradeFirmware")
        {
            _objectFocusManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            // Weak subscription limited to FocusedObject changes, so the focus manager does not
            // keep this button alive through the handler.
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");
            this.mainRegionWrapper = mainRegionWrapper;
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
            base.LargeImage = grd["ico_update_firmware"] as System.Windows.Media.ImageSource;
            cmd = new DelegateCommand(UpdateFirmware, CanUpdateFirmware);
            base.Command = cmd;
            base.Visibility = Visibility.Visible;
        }


        #region CurrentDevice

        public IDevice CurrentDevice
        {
            get { return _currentDevice; }
            // Moves the weak subscription from the old device to the new one, so only the current
            // device can re-query the command; the empty property name subscribes to every
            // property change, which CurrentDevice_PropertyChanged then filters.
            set
            {
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }
                _currentDevice = value;
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }
            }
        }


        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the online state feeds CanUpdateFirmware, so other property changes are
            // ignored.
            if (e.PropertyName == "OnlineState")
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        #endregion //CurrentDevice

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view counts; no active view, or a DataContext that is not an
            // IDevice, leaves CurrentDevice null and disables the button.
            var focusedView = mainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;
            if (focusedView != null)
            {
                CurrentDevice = focusedView.DataContext as IDevice;
            }
            else { CurrentDevice = null; }
            cmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Enabled only for a device that is not an ISystemUpdateableDevice, is an IWendyDevice the
        /// user may change firmware on, is Online, OnlineNeedsMaintenance or OnlineBootloader, and
        /// for which the bootloader manager can create a bootloader; any other online state, or no
        /// device, gives false.
        /// </summary>
        private bool CanUpdateFirmware()
        {
            if (CurrentDevice != null)
            {
                var dev = CurrentDevice;
                // System-updateable devices are excluded before any other check, whatever their
                // online state.
                if (dev is ISystemUpdateableDevice)
                {
                    return false;
                }

                var wDev = dev as IWendyDevice;
                if (wDev != null && dev.IsUserAllowedToChangeFirmware())
                {
                    if (wDev.OnlineState == OnlineStateEnum.Online ||
                        wDev.OnlineState == OnlineStateEnum.OnlineNeedsMaintenance ||
                        wDev.OnlineState == OnlineStateEnum.OnlineBootloader)
                    {
                        return _bootLoaderManager.CanCreateBootLoader(wDev);
                    }
                }
            }
            return false;
        }

        private void UpdateFirmware()
        {
            if (CurrentDevice != null)
            {
                var dev = CurrentDevice;
                var dlBoot = _bootLoaderManager.CreateDowngradeBootLoader(dev);
                // When the manager returns no bootloader, the command ends without any message to
                // the user.
                if (dlBoot == null)
                {
                    return;
                }
                dlBoot.UpdateSystem(CurrentDevice);
            }
        }
    }
}
