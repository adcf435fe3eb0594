/*
 * A developer ribbon button that takes the device in view out of its bootloader, shown only while
 * emergency mode is active. The current device comes from two sources: the focus manager's
 * FocusedObject and the DataContext of the first active view, with whichever changes last winning.
 * Each of these changes, and each OnlineState change on that device, re-evaluates the command.
 * Running the command asks the bootloader manager for a bootloader for the device and, when it is
 * an entry bootloader, queues its ExitBootLoader call on the busy indicator.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using Prism.Commands;
using Prism.Events;
using WendyBaseInterface;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Ribbon groups pick items by this parent name and sort them by the number, so this button
    /// sits in the developer group at position 80.
    /// </summary>
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperGROUP", 80)]
    class ExitBootloaderRibbonBtn : I18nRibbonItem
    {
        /// <summary>
        /// MEF fills field imports after the constructor has run, so only the handlers and command
        /// methods, which run later, use this field.
        /// </summary>
        [Import]
        IBootLoaderManager _bootLoaderManager;


        [Import]
        IBusyIndicator _busyIndicator;

        private readonly IObjectFocusManager _objectFocusManager;
        [Import]
        Ii18nManager i18nManager;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly IMainRegionWrapper mainRegionWrapper;
        private readonly DelegateCommand cmd;
        private IDevice _currentDevice;


        [ImportingConstructorAttribute]
        public ExitBootloaderRibbonBtn(IMainRegionWrapper mainRegionWrapper, IEventAggregator eventAggregator)
            : base("DeviceFunctionsModule", "lblExitBootloader")
        {
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            // Weak subscription limited to FocusedObject changes; the cast requires the focus
            // manager to implement INotifyPropertyChanged.
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");
            this.mainRegionWrapper = mainRegionWrapper;
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;

            this.LargeImage = grd["ico_update_firmware"] as ImageSource;
            cmd = new DelegateCommand(ExitBootloader, CanExitBootloader);
            Command = cmd;
            // The button stays hidden until an EmergencyModeChangedEvent reports true. No initial
            // device is read here, so CurrentDevice stays null until the first focus or view
            // change.
            Visibility = Visibility.Collapsed;
            eventAggregator.GetEvent<EmergencyModeChangedEvent>().Subscribe(OnEmergencyModeChanged);
        }

        private void OnEmergencyModeChanged(bool active)
        {
            Visibility = active ? Visibility.Visible : Visibility.Collapsed;
        }

        void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        void ActiveViews_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view counts; an empty or null collection, or a first view that
            // is not a FrameworkElement, clears the device.
            var viewWithFocus = mainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;
            if (viewWithFocus != null)
            {
                CurrentDevice = viewWithFocus.DataContext as IDevice;
            }
            else
            {
                CurrentDevice = null;
            }
            cmd.RaiseCanExecuteChanged();
        }


        public IDevice CurrentDevice
        {
            get
            {
                return _currentDevice;
            }
            set
            {
                // The setter moves the weak PropertyChanged subscription from the old device to
                // the new one. The empty property name listens to every property, and
                // CurrentDevice_PropertyChanged filters for OnlineState.
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.RemoveHandler((INotifyPropertyChanged)_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }
                _currentDevice = value;
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }
            }
        }

        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OnlineState")
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Checks run in order and any failure gives false. A device must be set and must not be an
        /// ISystemUpdateableDevice. A WendyBaseDevice must grant the
        /// ResetToFactoryDefaultCP_KeySwitch right, while other devices skip this check. The device
        /// must be Online, and the manager must both allow a bootloader and return an
        /// IEntryBootloader. Each evaluation creates a bootloader just to test its type.
        /// </summary>
        private bool CanExitBootloader()
        {
            if (CurrentDevice != null)
            {
                if (CurrentDevice is ISystemUpdateableDevice)
                {
                    return false;
                }
                var wbD = CurrentDevice as WendyBaseDevice;
                if (CurrentDevice is IDevice)
                {
                    if ((wbD == null || wbD.SystemUserHasRight(UserRights.ResetToFactoryDefaultCP_KeySwitch)))
                    {
                        if (CurrentDevice.OnlineState == OnlineStateEnum.Online)
                        {
                            if (!_bootLoaderManager.CanCreateBootLoader(CurrentDevice))
                            {
                                return false;
                            }
                            return _bootLoaderManager.CreateBootLoader(CurrentDevice) is IEntryBootloader;
                        }

                    }
                }
            }
            return false;
        }

        private void ExitBootloader()
        {
            if (CurrentDevice != null)
            {
                // A fresh bootloader is created here rather than reusing the one built in
                // CanExitBootloader, and the task is queued only if it is an entry bootloader.
                var bootLoader = _bootLoaderManager.CreateBootLoader(CurrentDevice);
                IEntryBootloader bootLoaderInterface = bootLoader as IEntryBootloader;

                if (bootLoader is IEntryBootloader)
                {
                    
                    _busyIndicator.QueueBusyTask(
                        t =>
                        {
                            // The progress callback ignores its arguments, and the task returns an
                            // empty string as its result; the busy text is the lblBusy entry of
                            // the shared dictionary.
                            bootLoaderInterface.ExitBootLoader((i, s) =>
                            {
                            });
                            return "";
                        },
                        (e, x) => { },
                        i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblBusy"] as string);
                }
            }
        }

    }
}
