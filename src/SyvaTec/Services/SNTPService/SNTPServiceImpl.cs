/*
 * Implements an SNTP client service for a device: it reads and writes the service's configuration
 * through the config container, shows a tabbed status view, and adds a ribbon button that asks the
 * device to force a time update. Its lifecycle runs on a state machine that starts in InitialState
 * and drops to OfflineState on any error. The states fill RunningConfig and StatusRoot, which the
 * button's enable check and the views then read. Online-state changes and a boolean in the status
 * tree feed back into the button's enabled state and into InnerState.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DravaRia.TunableParameters;
using PelraVia.GeneratedCode;
using SyvaTec.Commands;
using SyvaTec.Services.SNTPService.StateMaschine;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.MainViewLayout;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.ViewModels;
using GenericUIModule.Views;
using GenericUIModule.WidgetDescription;
using Prism.Commands;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using SNTPServiceView = SeldaRen.Services.SNTPService.SNTPServiceView;

namespace SyvaTec.Services.SNTPService
{
    public class SNTPServiceImpl : AbstractCPServiceBase<AbstractServiceConfig>, ITunableComCardParameter, ITabView
    {
        /// <summary>
        /// Used as the name part of the device key in CreateKey and as the name under which the
        /// service config is read from, created for and embedded into the config container.
        /// </summary>
        public const string ServiceName = "TelterenSNTPServiceImpl";
        private bool _showDebugStatus = true;
        
        /// <summary>
        /// Built on first access to Tabs and reused afterwards.
        /// </summary>
        private TabViewModel _tabs;
        
        ///when changing or overwriting this method, pleased to remind that the location where GetContainer is called, 
        /// may result to a WendyCommunicationException because of a disconnection of the js.
        /// please make that call async
        protected override AbstractState CreateInitialState()
        {
            return new InitialState();
        }
        
        
        /// <summary>
        /// Every exception leads to OfflineState, whose connection handler starts over with
        /// GetConfigState, so recovery goes through a new connection and a fresh config read.
        /// </summary>
        protected override AbstractState CreateErrorState(Exception ex)
        {
            return new OfflineState();
        }

        public SNTPServiceImpl(IWendySystem system) : base(system)
        {
            // Keeps DisplayName updated from the lblSNTPClient entry of the shared dictionary.
            I18nMgr.RegisterPropertyUpdate<SNTPServiceImpl>(this, "SharedDictionaries_Gobal", "lblSNTPClient", x=>x.DisplayName);
            
            // Subscribes to the SNTP client's boolean state in the status tree; each update
            // reaches OnSntpClientActiveChanged, which sets InnerState.
            StatusRootObserver.RegisterForStatusRootUpdates<BoolStatusValueElement, bool>("GUI.Channels.1.Widgets.SNTPClient" + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("2", 1),
                OnSntpClientActiveChanged
            ); 
            
            // The online state is one input to CanForceUpdate, so every change re-evaluates
            // whether the force-update button is enabled.
            OnlineStateChanged += OnlineState_PropertyChanged; 
        }
        
        private void OnlineState_PropertyChanged(object sender, EventArgs e)
        {
            UpdateEnabledStateOfButtons();
        }

        protected override IDeviceKey CreateKey(IWendySystem system)
        {
            return new PseudoKey(system.Key, ServiceName);
        }

        /// <summary>
        /// Creates the view of this configuration instance.
        /// </summary>
        /// <returns>The view instance</returns>
        protected override FrameworkElement CreateView()
        {
            return new SNTPServiceView {DataContext = this};
        }

        /// <summary>
        ///     Checks whether or not the configuration passed is tunable when active
        /// </summary>
        /// <param name="config">the configuration to check</param>
        /// <returns>Returns a TunableCheckResult containing the Tunable status and messages </returns>
        public TunableCheckResult CheckTunableChanges(IDeviceConfig config)
        {
            // Gives the same answer for every config; the argument is not inspected.
            return TunableCheckResult.TunableChangesOnly;
        }

        /// <summary>
        ///     Sends the device configuration to the target device and then forces a service update.
        /// </summary>
        /// <param name="config">the configuration to send</param>
        /// <param name="rebootAfterSending">indicates whether a reboot should be send after the config has been sent to the device or not</param>
        public void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending)
        {
            // The write happens synchronously before the event is posted; in NormalState that
            // event moves to GetConfigState, which reads the config back and rebuilds StatusRoot.
            InnerSendConfig(config);
            
            OnStateMachineEvent(new OnConfigSendEvent()); //fired to initiate a service update (e.g. get config)
        }

        protected override void InnerSendConfig(IDeviceConfig config)
        {
            // Configs of any other type are ignored without an error.
            if (config is AbstractServiceConfig sntpConfig)
            {
                // Reads the container currently on the device and derives the revised one from it,
                // so the write is a read-modify-write of the config container.
                var baseContainer = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer);
                var revisedContainer = sntpConfig.CreateRevisedContainer(baseContainer);
                EnhancedDataExechange.SetContainer(revisedContainer);
            }
        }


        /// <summary>
        ///     Retrieves a clone of the running configuration from the device
        /// </summary>
        /// <returns>the retrieved configuration</returns>
        public override IDeviceConfig RecvConfig()
        {
            // A synchronous read; the container is turned into a service config under ServiceName.
            return AbstractServiceConfig.CreateServiceConfig(EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer), ServiceName);
        }

        /// <summary>
        ///     tests if the actual device can handle the given configuration.
        /// </summary>
        /// <param name="config">the configuration to test</param>
        /// <returns>true if the config can be send to the device</returns>
        public override bool AcceptsConfig(IDeviceConfig config)
        {
            // The && short-circuits, so the compatibility check runs only for
            // AbstractServiceConfig instances.
            return config is AbstractServiceConfig && ConfigProfileManager.DevicenIsCompatibleToConfig(config, this);
        }
        
        public override void DeleteConfiguration()
        {
            var container = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer);
            // A config built from the service name alone is embedded into the fetched container,
            // which is then written back.
            var blockCfg = new AbstractServiceConfig(ServiceName);
            AbstractServiceConfig.EmbedServiceConfig(container, blockCfg);
            EnhancedDataExechange.SetContainer(container);
            // Blocks the calling thread for one second after the write.
            global::System.Threading.Thread.Sleep(1000);            
        }

        
        
        [XmlIgnore]
        public bool ShowDebugStatus
        {
            get => _showDebugStatus;
            set { _showDebugStatus = value; RaisePropertyChanged("ShowDebugStatus");}
        }
        
        [XmlIgnore]
        public TabViewModel Tabs
        {
            get
            {
                if (_tabs == null)
                {
                    // The developer status tab is shown only when developer mode is on.
                    _tabs = new TabViewModel
                    {
                        new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                        new LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                        new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView") { DeveloperModeRequired = true }
                    };
                }
                return _tabs;
            }
        }
        
        private Prism.Commands.DelegateCommand _forceUpdateTimeCmd;
        private I18nRibbonItem forceUpdateBtn;

         #region ITunableComCardParameter Members

        string ITunableComCardParameter.ActiveComCardName => ActiveComCardName;
        
        protected override IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
        {
            var buttons = new List<RibbonItem>();
            
            // The command and button are created once and reused; each call still returns a new
            // list holding that same button.
            if (forceUpdateBtn == null)
            {
                var btnIcon = GlobalResources["ico_sntpUpdate"] as ImageSource;
                // CanForceUpdate decides whether the button is enabled;
                // UpdateEnabledStateOfButtons makes the command ask it again.
                _forceUpdateTimeCmd = new DelegateCommand(ForceUpdate, CanForceUpdate);
                forceUpdateBtn = new I18nRibbonItem("SyvaTec", "lblForceUpdateSNTP",
                    _forceUpdateTimeCmd, btnIcon);
            }

            buttons.Add(forceUpdateBtn);
            
            return buttons;
        }
        
        private void ForceUpdate()
        {
            // Runs ForceUpdateTask as a busy task; its exception or result is then handed to
            // ForceUpdateTaskCallback.
            BusyIndicator.QueueBusyTask(ForceUpdateTask, ForceUpdateTaskCallback, "lblForceUpdateSNTP", false, false);
        }
        
        private bool CanForceUpdate()
        {
            // Enabled only when the system is not offline, a running config has been read and the
            // user holds admin write rights.
            if (System.State != CommonDeviceInterface.Device.StateEnum.Offline && RunningConfig != null && System.HasUserRight(CommonDeviceInterface.Device.UserRights.AdminWrite))
            {
                var sntpCfg = RunningConfig.ConfigContainer.GetBlock<SNTPCfg>(11, 17);
                // The property pattern is false both for a missing (null) block and for a block
                // with Enabled false.
                return sntpCfg is { Enabled: true };
            }
            return false;
        }
        
        private object ForceUpdateTask(ITaskInfo t)
        {
            // The null result is not used; the callback checks only for an exception.
            CommandExecution.ExcuteCmd(new ForceSNTPUpdate());
            return null;
        }
        
        private void ForceUpdateTaskCallback(Exception ex, object result)
        {
            if (ex != null)
            {
                // A failure shows an error message and success shows an info message, both titled
                // with DisplayName.
                MsgProvider.ShowMsg(DisplayName, I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal")["msgForceUpdateFailed"] as string, ErrorLevelEnum.Error, 5);
            }
            else
            {
                MsgProvider.ShowMsg(DisplayName, I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal")["msgForceUpdateOK"] as string, ErrorLevelEnum.Info);
            }
        }

        protected override void UpdateEnabledStateOfButtons()
        {
            // Runs synchronously on the GUI thread so that the command's bindings are notified
            // there; the null check covers calls made before the ribbon items were created.
            CommonUIInterface.UiTaskHandler.UiTaskHandler.DoInGUISync(() => { _forceUpdateTimeCmd?.RaiseCanExecuteChanged(); return; }, false, null);
        }

        private void OnSntpClientActiveChanged(bool val)
        {
            // true maps to Ok and false maps to NA.
            InnerState = val ? CommonDeviceInterface.Device.StateEnum.Ok : CommonDeviceInterface.Device.StateEnum.NA;
        }
        #endregion

    }
}
