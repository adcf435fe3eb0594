/*
 * A ribbon button in the developer group that, while emergency mode is active, puts the current
 * device into its bootloader. The current device comes from two sources, focus changes and the
 * first active main-region view, and whichever fires last wins. Each device change, and each
 * OnlineState change on that device, re-evaluates the command's CanExecute. Running the command
 * queues a busy task that calls EnterBootLoader on an entry bootloader created for that device.
 */
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.I18n;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WendyBaseInterface;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperGROUP", 70)]
    class EnterBootloaderRibbonBtn : I18nRibbonItem
    {
        [Import]
        private IBootLoaderManager _bootLoaderManager;
        [Import]
        private IBusyIndicator _busyIndicator;
        [Import]
        private Ii18nManager i18nManager;
        /// <summary>
        /// Resolved through the service locator in the constructor; its FocusedObject is read again
        /// on every focus change.
        /// </summary>
        private readonly IObjectFocusManager _objectFocusManager;
        readonly IMainRegionWrapper mainRegionWrapper;
        private readonly DelegateCommand cmd;
        /// <summary>
        /// Backing field for CurrentDevice; the setter keeps exactly one property-changed
        /// subscription on whichever device it holds.
        /// </summary>
        private IDevice _currentDevice;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        [ImportingConstructor]
        public EnterBootloaderRibbonBtn(IMainRegionWrapper mainRegionWrapper, IEventAggregator eventAggregator)
            : base("DeviceFunctionsModule", "lblEnterBootloader")
        {
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            // PropertyChangedEventManager is a weak event manager, so this subscription does not
            // keep the button alive, and it fires only for FocusedObject changes.
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, nameof(_objectFocusManager.FocusedObject));

            this.mainRegionWrapper = mainRegionWrapper;
            // Activating or deactivating a main-region view also replaces CurrentDevice, so a
            // focus change can be overridden by a later view change.
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;

            LargeImage = grd["ico_update_firmware"] as ImageSource;
            cmd = new DelegateCommand(EnterBootloader, CanEnterBootloader);
            Command = cmd;

            // Hidden by default; only the emergency mode event shows it.
            Visibility = System.Windows.Visibility.Collapsed;

            // The event payload is the new emergency-mode flag, passed straight to
            // OnEmergencyModeChanged.
            eventAggregator.GetEvent<EmergencyModeChangedEvent>().Subscribe(OnEmergencyModeChanged);
        }
        private void OnEmergencyModeChanged(bool active)
        {
            // Visibility follows emergency mode alone, independent of the current device.
            Visibility = active ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            // A focused object that is not an IDevice sets CurrentDevice to null, which disables
            // the command.
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view counts; a null ActiveViews collection, an empty one, or a
            // view that is not a FrameworkElement all lead to null.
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

        public IDevice CurrentDevice
        {
            get { return _currentDevice; }
            set
            {
                // The old device is detached before the new one is attached, so switching devices
                // never leaves two handlers active.
                if (_currentDevice != null)
                {
                    // All-properties subscription; the handler below filters to OnlineState.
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
            // Other property changes are ignored because OnlineState is the only device property
            // CanEnterBootloader watches for updates.
            if (e.PropertyName == nameof(CurrentDevice.OnlineState))
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Disabled for system-updateable devices and for users without the firmware edit right;
        /// otherwise the device must be connected or broken and yield an entry bootloader.
        /// </summary>
        private bool CanEnterBootloader()
        {
            if (CurrentDevice != null)
            {
                if (CurrentDevice is ISystemUpdateableDevice)
                {
                    return false;
                }
                // Devices that are not a WendyBaseDevice skip the rights check and go straight to
                // the online-state test; a WendyBaseDevice that has the right also falls through
                // to it.
                if (CurrentDevice is WendyBaseDevice wbdev && !wbdev.SystemUserHasRight(UserRights.FirmwareUpdates_KeySwitch))
                {
                    return false;
                }
                else if ((CurrentDevice.OnlineState == OnlineStateEnum.Online || CurrentDevice.OnlineState == OnlineStateEnum.OnlineNeedsMaintenance)
                    && _bootLoaderManager.CanCreateBootLoader(CurrentDevice))
                {
                    // Creates a bootloader just to test its type, so each evaluation of the
                    // command builds a new instance.
                    return _bootLoaderManager.CreateBootLoader(CurrentDevice) is IEntryBootloader;
                }
            }
            // Reached for a null device, for a device that is neither Online nor
            // OnlineNeedsMaintenance, or when no bootloader can be created.
            return false;
        }

        /// <summary>
        /// Only the null check is repeated here; rights and online state rely on the command's
        /// CanExecute gate having been evaluated.
        /// </summary>
        private void EnterBootloader()
        {
            if (CurrentDevice != null)
            {
                // A fresh bootloader is created for the run instead of reusing the one built in
                // the check.
                IBootLoader loader = _bootLoaderManager.CreateBootLoader(CurrentDevice);
                // If this new loader is not an IEntryBootloader, the click does nothing and no
                // busy task is queued.
                if (loader is IEntryBootloader bootLoaderInterface)
                {
                    // Enter Bootloader
                    _busyIndicator.QueueBusyTask(
                        t =>
                        {
                            // The progress callback is ignored; the busy indicator shows only the
                            // generic busy text.
                            bootLoaderInterface.EnterBootLoader((i, s) =>
                            {
                            });
                            return "";
                        },
                        (e, s) =>
                        {

                        },
                        (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblBusy"] as string),
                        false,
                        false
                        );
                }
            }
        }

    }
}
