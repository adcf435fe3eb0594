/*
 * Resets the focused configurable device to factory defaults. The button is shown only while
 * service mode is active and the focused object is not an IWendyService. Visibility is recomputed
 * on focus changes and on ServiceModeChangedEvent, while CanExecute is re-queried on focus changes
 * and on OnlineState changes of the focused device. Executing the command asks the device for
 * confirmation and then queues the reset on the busy indicator. The task's result or exception
 * reaches the callback, which reports success or failure by message.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Reflection;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using CommonDeviceInterface.Profile;
using CommonUIInterface.UiMessages;
using DeviceUtilityConfigureModule.Ribbon;
using System.Windows;
using System.Windows.Media; 
using CommonUIInterfaces.UiMessages;

namespace DeviceUtilityConfigureModule.Ribbon
{
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperGROUP", 60)]
    public class ResetDeviceToFactoryDefaultRibbonBtn : AbstractConfigurableDeviceRibbonBtn
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [ImportingConstructor]
        public ResetDeviceToFactoryDefaultRibbonBtn() : base("DeviceUtilityConfigureModule", "lblResetToFactoryDefault")
        {
            LargeImage = grd["ico_reset_to_factory_default"] as ImageSource;
            cmd = new Prism.Commands.DelegateCommand(Reset, CanReset);
            Command = cmd;

            // Collapsed after the base constructor's focus pass, so the button stays hidden until
            // the next focus change or service mode event recomputes it.
            Visibility = Visibility.Collapsed;
            _eventAggregator.Value.GetEvent<ServiceModeChangedEvent>().Subscribe(OnServiceModeChanged);            
        }

        private void OnServiceModeChanged(bool active)
        {
            UpdateButtonVisibility();
        }
        private readonly Prism.Commands.DelegateCommand cmd;
        private readonly Lazy<IMsgProvider> _msgProvider = new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());
        private readonly Lazy<IBusyIndicator> _busyIndicator = new Lazy<IBusyIndicator>(() => ServiceLocator.Current.GetInstance<IBusyIndicator>());
        private readonly Lazy<Prism.Events.IEventAggregator> _eventAggregator = new Lazy<Prism.Events.IEventAggregator>(() => ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>());
        private readonly Lazy<CommonUIInterfaces.I18n.Ii18nManager> _i18nManager = new Lazy<CommonUIInterfaces.I18n.Ii18nManager>(() => ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>());

        /// <summary>
        /// Left empty because the overridden ConfigurableDevice setter does the bookkeeping.
        /// </summary>
        protected override void OnConfigurableDeviceChanged()
        {
        }

        protected override IConfigurableDevice ConfigurableDevice
        {
            get { return base.ConfigurableDevice; }
            set
            {
                // The old device's handler is removed while the getter still returns that device.
                // The handler for the new device is attached only after the base setter has stored
                // it.
                if(base.ConfigurableDevice != null)
                    PropertyChangedEventManager.RemoveHandler(ConfigurableDevice, ConfigurableDevice_PropertyChanged, nameof(IDevice.OnlineState));

                base.ConfigurableDevice = value;
                // cmd is null when this runs from the base constructor, because that happens
                // before this constructor body assigns it. The field-initialized lazies used by
                // UpdateButtonVisibility already exist at that point.
                cmd?.RaiseCanExecuteChanged();
                UpdateButtonVisibility();

                if(base.ConfigurableDevice != null)
                    PropertyChangedEventManager.AddHandler(ConfigurableDevice, ConfigurableDevice_PropertyChanged, nameof(IDevice.OnlineState));
            }
        }

        /// <summary>
        /// A null device is not an IWendyService, so in service mode the button is visible even
        /// with nothing focused, while CanReset keeps the command disabled.
        /// </summary>
        private void UpdateButtonVisibility()
        {
            //INFO: make button visible only in service mode for all IConfigObjects and only for devices in normal  mode
            Visibility = _serviceModeManager.Value.ServiceModeActive && !(this.ConfigurableDevice is WendyBaseInterface.WendyServices.IWendyService) ? Visibility.Visible : Visibility.Collapsed;
        }

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly Lazy<IServiceModeManager> _serviceModeManager = new Lazy<IServiceModeManager>(() => ServiceLocator.Current.GetInstance<IServiceModeManager>());

        private void ConfigurableDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            cmd?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// CanReset is checked again because focus or online state may have changed since the
        /// button was enabled. A declined confirmation ends silently. An exception while confirming
        /// or queueing is shown as the send-error message and logged.
        /// </summary>
        private void Reset()
        {
            if(!CanReset())
                return;

            var res = _i18nManager.Value.GetResourceDictionary("DeviceUtilityConfigureModule");
            try
            {
                if(!ConfigurableDevice.HasConfirmedResetDeviceToFactoryDefault())
                    return;

                _busyIndicator.Value.QueueBusyTask(ResetToFactoryDefaultTask, ResetToFactoryDefaultTaskCallback, res["msgResetToFactoryDefault"]);
            }
            catch(Exception ex)
            {
                _msgProvider.Value.ShowMsg(res["msgCfgSendError"], ErrorLevelEnum.Error);
                Log.Error(ex, ex);
            }
        }

        /// <summary>
        /// Runs as the busy task and returns true only when the reset call completes.
        /// AbortByUserException is rethrown so the callback can recognise a user abort; any other
        /// exception is logged and turned into false.
        /// </summary>
        private bool ResetToFactoryDefaultTask(ITaskInfo tinfo)
        {
            try
            {
                ConfigurableDevice.ResetDeviceToFactoryDefault();
                return true;
            }
            catch(AbortByUserException)
            {
                throw;
            }
            catch(EnhancedCommandErrorException ecee)
            {
                // An invalid system program state error also shows the modal about the locked
                // program state.
                if(DravaRia.AtgCommunication.EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE == ecee.ErrorCode)
                    CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
                Log.Error("Error while reset device to factory default", ecee);
            }
            catch(Exception ex)
            {
                Log.Error("Error while reset device to factory default", ex);
            }
            return false;
        }

        /// <summary>
        /// The device name is read when the callback runs, so it names the device focused at that
        /// moment. It is empty when nothing configurable is focused.
        /// </summary>
        private void ResetToFactoryDefaultTaskCallback(Exception ex, bool success)
        {
            if(ex is AbortByUserException)
                return;
            var res = _i18nManager.Value.GetResourceDictionary("DeviceUtilityConfigureModule");
            if(success)
                _msgProvider.Value.ShowMsg(ConfigurableDevice != null ? ConfigurableDevice.DisplayName : "", res["msgResetToFactoryDefaultSuccesfull"] as string, ErrorLevelEnum.Info);
            else
                _msgProvider.Value.ShowMsg(ConfigurableDevice != null ? ConfigurableDevice.DisplayName : "", res["msgFailedToResetToFactoryDefault"] as string, ErrorLevelEnum.Error);
        }

        /// <summary>
        /// Requires a focused device whose user rights allow a reset and whose OnlineState is
        /// Normal or PremitedOffline. Any other state disables the command.
        /// </summary>
        private bool CanReset()
        {
            return ConfigurableDevice != null && ConfigurableDevice.IsUserAllowedToReset() && (ConfigurableDevice.OnlineState == OnlineStateEnum.Normal ||
                    ConfigurableDevice.OnlineState == OnlineStateEnum.PremitedOffline);
        }
    }
}
