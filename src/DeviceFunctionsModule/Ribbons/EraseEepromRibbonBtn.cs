/*
 * Developer ribbon button that erases a device's EEPROM through a boot loader, shown only while
 * emergency mode is active. The current device follows both the focused object and the first
 * active view, whichever changed last. Each of those changes, and any OnlineState change of that
 * device, requeries the command. Running the command asks for confirmation, then queues the erase
 * as a busy task that reports progress from the boot loader.
 */
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;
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
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperGROUP", 61)]
    internal class EraseEepromRibbonBtn : I18nRibbonItem
    {
        [Import]
        private IBootLoaderManager _bootLoaderManager;
        [Import]
        private CommonUIInterfaces.UiMessages.IMsgProvider _msgProvider;
        [Import]
        private CommonUIInterface.BusyIndicator.IBusyIndicator _busyIndicator;

        private readonly IMainRegionWrapper mainRegionWrapper;
        private readonly DelegateCommand cmd;
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private IDevice _currentDevice;
        private readonly IObjectFocusManager _objectFocusManager;

        [ImportingConstructor]
        public EraseEepromRibbonBtn (IMainRegionWrapper mainRegionWrapper, IEventAggregator eventAggregator)
            : base("DeviceFunctionsModule", "lblEraseEeprom")
        {
            this.mainRegionWrapper = mainRegionWrapper;
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            // Weak event subscription, so the focus manager holds no strong reference to this
            // button.
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");
            this.mainRegionWrapper.ActiveViewsCollectionChanged += new NotifyCollectionChangedEventHandler(ActiveViews_CollectionChanged);

            LargeImage = grd["ico_clear_eprom"] as ImageSource;
            cmd = new DelegateCommand(EraseEeprom, CanEraseEeprom);

            Command = cmd;
            Visibility = Visibility.Collapsed;

            //Only visible in emergency mode
            eventAggregator.GetEvent<CommonUIInterface.AppHandling.EmergencyModeChangedEvent>()
                .Subscribe(OnEmergencyModeChanged);

        }

        /// <summary>
        /// Only toggles visibility; the command's enabled state is decided separately by
        /// CanEraseEeprom.
        /// </summary>
        private void OnEmergencyModeChanged(bool active)
        {
            Visibility = active ? Visibility.Visible : Visibility.Collapsed;
        }

        public IDevice CurrentDevice
        {
            get { return _currentDevice; }
            // Moves the OnlineState listener from the old device to the new one so CanEraseEeprom
            // is re-evaluated when the connection state changes; setting null just detaches.
            set
            {
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, "OnlineState");
                }
                _currentDevice = value;
                if (CurrentDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, "OnlineState");  
                }
            }
        }

        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            cmd.RaiseCanExecuteChanged();
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            // A focused object that is not an IDevice gives null, which disables the command.
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // ActiveViews may be null; a missing view or a data context that is not an IDevice
            // clears the current device.
            FrameworkElement activeView = mainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;
            if (activeView != null)
            {
                CurrentDevice = activeView.DataContext as IDevice;
            }
            else
            {
                CurrentDevice = null;
            }

            cmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Requires a WendyBaseDevice that is Online, OnlineNeedsMaintenance or OnlineBootloader,
        /// and a system user with the WriteCards_KeySwitch right. It also needs a boot loader from
        /// the manager, with both CanCreateBootLoader and that boot loader's CanEraseEeprom true. A
        /// boot loader is created on every evaluation just to ask it.
        /// </summary>
        private bool CanEraseEeprom()
        {
            WendyBaseDevice wDevice = CurrentDevice as WendyBaseDevice;
            if (wDevice != null)
            {
                if (wDevice.OnlineState == OnlineStateEnum.Online ||
                    wDevice.OnlineState == OnlineStateEnum.OnlineNeedsMaintenance || 
                    wDevice.OnlineState == OnlineStateEnum.OnlineBootloader)
                {
                    if (wDevice.SystemUserHasRight(UserRights.WriteCards_KeySwitch))
                    {
                        IBootLoader bootLoader = _bootLoaderManager.CreateBootLoader(wDevice);
                        if (bootLoader == null) { return false; }

                        return _bootLoaderManager.CanCreateBootLoader(wDevice) && bootLoader.CanEraseEeprom();
                    }
                }
            }

            return false;
        }

        private void EraseEeprom()
        {
            IDevice device = CurrentDevice;
            if (device == null) { return; }

            // Confirmation texts come from the shared global dictionary; any result other than Yes
            // cancels the erase.
            System.Windows.ResourceDictionary dict = _i18nManager.Value.GetResourceDictionary("SharedDictionaries_Gobal");

            if (_msgProvider.ShowModalMsg(dict["lblConfirm"] as string, dict["msgAreYouSureToEraseEeprom"],
                CommonUIInterfaces.UiMessages.ButtonSetEnum.YesNo, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Info,
                new CommonUIInterfaces.UiMessages.ButtonStrings("lblErase", "lblDontErase", null, null, _i18nManager.Value)) !=
                   CommonUIInterfaces.UiMessages.ResultEnum.Yes)
            {
                return;
            }

            // The device is taken when the erase is requested, not read when the busy task runs.
            _busyIndicator.QueueBusyTask(t => EraseEepromTask(t, device), (e, o) => { }, "Erase EEPROM");
        }

        /// <summary>
        /// Runs as the busy task; a null boot loader makes it a no-op, and the result is always
        /// null.
        /// </summary>
        private object EraseEepromTask(ITaskInfo t, IDevice dev)
        {
            try
            {
                IBootLoader bootLoader = _bootLoaderManager.CreateBootLoader(dev);
                // The callback supplies the number first and the text second, while ReportProgress
                // takes text first, as in the catch below.
                bootLoader?.EraseEeprom((i, s) => t.ReportProgress(s, i));
            }
            catch
            {
                // more than enough - Sender is responsible for msg handling/logging!
                t.ReportProgress("Erase EEPROM... Failed", 0);
            }
            return null;
        }
    }
}
