/*
 * Runs the OPC service for the com cards in a system. Two boolean status values from the status
 * tree set two state properties, and the worse of the two becomes InnerState. Configuration is
 * read from, and written to, the config container held by EnhancedDataExechange.
 * CheckTunableChanges decides whether a new configuration may be tuned in place; SendTuningConfig
 * or InnerSendConfig then writes it. Tuning and deleting can reboot every online com card. The
 * state machine starts in InitialState, and any error leads to OfflineState.
 */
using DravaRia.StateMaschine;
using DravaRia.TunableParameters;
using PelraVia.GeneratedCode;
using RalveZo;
using SyvaTec.Commands;
using SyvaTec.Services.OPCService.Profile;
using SyvaTec.Services.OPCService.StateMaschine;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.MainViewLayout;
using CommonUIInterfaces.UiMessages;
using GenericUIModule;
using GenericUIModule.ViewModels;
using GenericUIModule.Views;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using WendyBaseInterface.Config;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using IxveRa;
using AtgCommunication = DravaRia.AtgCommunication;
using OPCServiceView = SeldaRen.Services.OPCService.Default.OPCServiceView;

namespace SyvaTec.Services.OPCService
{
    public class OPCServiceImpl : AbstractCPServiceBase<AbstractServiceConfig>,
        ITunableComCardParameter, ITabView
    {
        public const string ServiceName = "TelterenOPCService";


        TabViewModel _tabs;

        /// <summary>
        /// Registers the localized display name and subscribes to both status paths, so the two
        /// state properties follow the status tree from construction onward.
        /// </summary>
        public OPCServiceImpl(IWendySystem system) : base(system)
        {
            I18nMgr.RegisterPropertyUpdate(this,
                "SharedDictionaries_Gobal",
                "lblOpc",
                x => x.DisplayName);
            // A true status value maps to Ok and false maps to NA; the setter then recomputes
            // InnerState.
            StatusRootObserver.RegisterForStatusRootUpdates<BoolStatusValueElement, bool>(OPCServiceProfile.OpcUaCPU2BsonPath, val => OpcUaCPU2DataDiodeState = val ? StateEnum.Ok : StateEnum.NA);
            StatusRootObserver.RegisterForStatusRootUpdates<BoolStatusValueElement, bool>(
                OPCServiceProfile.CPLan2DisabledBsonPath,
                val => Lan2OfCPDisabledState = val ? StateEnum.Ok : StateEnum.NA);
        }

        /// <summary>
        /// Both states start at NA, so InnerState stays the aggregate of two NA values until the
        /// first status update arrives.
        /// </summary>
        StateEnum _opcUaCPU2DataDiodeState = StateEnum.NA;
        StateEnum _lan2OfCPDisabledState = StateEnum.NA;


        [System.Xml.Serialization.XmlIgnore]
        public StateEnum OpcUaCPU2DataDiodeState
        {
            get => _opcUaCPU2DataDiodeState;
            set
            {
                // InnerState is recomputed only when SetProperty reports that the value actually
                // changed.
                if (SetProperty(ref _opcUaCPU2DataDiodeState, value))
                {
                    UpdateInnerState();
                }
            }
        }


        [System.Xml.Serialization.XmlIgnore]
        public StateEnum Lan2OfCPDisabledState
        {
            get => _lan2OfCPDisabledState;
            set
            {
                if (SetProperty(ref _lan2OfCPDisabledState, value))
                {
                    UpdateInnerState();
                }
            }
        }


        private void UpdateInnerState()
        {
            // InnerState takes the worse of the two states, as ranked by UiStateAggregator; a
            // single NA input is enough to hold it below Ok when NA ranks worse.
            InnerState = UiStateAggregator.GetWorstState(OpcUaCPU2DataDiodeState, Lan2OfCPDisabledState);
        }

        protected override AbstractState CreateInitialState()
        {
            return new InitialState();
        }

        protected override AbstractState CreateErrorState(Exception ex)
        {
            return new OfflineState();
        }

        protected override IDeviceKey CreateKey(IWendySystem system)
        {
            return new PseudoKey(system.Key, "OPCService");
        }

        /// <summary>
        /// Returns NonTunableChanges when no configuration is running or the running one is
        /// unconfigured. For an AbstractServiceConfig it compares eight values: Enabled, Port,
        /// Logintype and Policies for both LAN1 and LAN2. Any difference forces NonTunableChanges;
        /// for example, changing only the LAN2 port is enough. Every other config type, and a
        /// service config with none of these differences, yields TunableChangesOnly.
        /// </summary>
        public TunableCheckResult CheckTunableChanges(IDeviceConfig config)
        {
            if (RunningConfig == null || RunningConfig.IsUnconfigured)
                return TunableCheckResult.NonTunableChanges;
            switch (config)
            {
                case AbstractServiceConfig serviceConfig:
                    // The running values are read from the container currently held by
                    // EnhancedDataExechange, not from RunningConfig.
                    var runningContainer = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer);
                    var runningLan1Config = runningContainer.GetBlock<NetworkServiceCfg>(TelterenComCardAddress.OpcUaNetworkConfigLan1);
                    var runningLan2Config = runningContainer.GetBlock<NetworkServiceCfg>(TelterenComCardAddress.OpcUaNetworkConfigLan2);
                    var runningLan1CPUConfig = runningContainer.GetBlock<ComCardProOpcConfiguration>(TelterenComCardAddress.OpcUaSecurityConfigLan1);
                    var runningLan2CPUConfig = runningContainer.GetBlock<ComCardProOpcConfiguration>(TelterenComCardAddress.OpcUaSecurityConfigLan2);

                    var newLan1Config = serviceConfig.ConfigContainer.GetBlock<NetworkServiceCfg>(TelterenComCardAddress.OpcUaNetworkConfigLan1);
                    var newLan2Config = serviceConfig.ConfigContainer.GetBlock<NetworkServiceCfg>(TelterenComCardAddress.OpcUaNetworkConfigLan2);
                    var newLan1CPUConfig = serviceConfig.ConfigContainer.GetBlock<ComCardProOpcConfiguration>(TelterenComCardAddress.OpcUaSecurityConfigLan1);
                    var newLan2CPUConfig = serviceConfig.ConfigContainer.GetBlock<ComCardProOpcConfiguration>(TelterenComCardAddress.OpcUaSecurityConfigLan2);

                    if (runningLan1Config.Enabled != newLan1Config.Enabled ||
                        runningLan1Config.Port != newLan1Config.Port ||
                        runningLan1CPUConfig.Logintype != newLan1CPUConfig.Logintype ||
                        runningLan1CPUConfig.Policies != newLan1CPUConfig.Policies ||
                        runningLan2Config.Enabled != newLan2Config.Enabled ||
                        runningLan2Config.Port != newLan2Config.Port ||
                        runningLan2CPUConfig.Logintype != newLan2CPUConfig.Logintype ||
                        runningLan2CPUConfig.Policies != newLan2CPUConfig.Policies)
                        return TunableCheckResult.NonTunableChanges;
                    break;
            }
            return TunableCheckResult.TunableChangesOnly;
        }

        /// <summary>
        /// Only an AbstractServiceConfig is written; any other config type is ignored without
        /// raising an event.
        /// </summary>
        public void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending)
        {

            switch (config)
            {
                case AbstractServiceConfig serviceConfig:
                    var oldContainer = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer);
                    
                    // do not overwrite CP settings with reserved
                    var revisedCPContainer = serviceConfig.CreateRevisedContainer(oldContainer);

                    EnhancedDataExechange.SetContainer(revisedCPContainer);

                    // The reboot, which blocks for at least nine seconds, finishes before
                    // OnConfigSendEvent is raised.
                    if (rebootAfterSending)
                    {
                        RebootAllComCardsInSystem();
                    }
                    OnStateMachineEvent(new OnConfigSendEvent());
                    break;
            }
        }

        /// <summary>
        /// If System is not an IDeviceContainer, or it returns no device list, the reboot goes
        /// through this service's own CommandExecution. Otherwise each online WendyComCardDevice is
        /// rebooted one after another, with one second between them. An empty list of online cards
        /// sends no reboot at all. With three online cards the calling thread blocks for about 3 s
        /// plus the final 9 s, 12 s in total.
        /// </summary>
        protected void RebootAllComCardsInSystem()
        {
            var s = System as IDeviceContainer;
            var onlineComCards = s?.GetAllDevice()?.OfType<WendyComCardDevice>().Where(x => x.OnlineState == OnlineStateEnum.Online);
            if (onlineComCards == null)
            {
                CommandExecution.ExcuteCmd(new Reboot(), null, 0);
            }
            else
            {
                foreach (var comCard in onlineComCards)
                {
                    comCard.CommandExecution.ExcuteCmd(new Reboot(), null, 0);
                    Thread.Sleep(1000);
                }
            }
            Thread.Sleep(9000);
        }

        /// <summary>
        /// The container is copied by a byte round trip, so the service config is embedded into the
        /// copy while oldContainer keeps its current blocks for MergeBlockRevision. The revisions
        /// are merged first and then incremented, and only then is the copy sent.
        /// </summary>
        protected override void InnerSendConfig(IDeviceConfig config)
        {
            switch (config)
            {
                case AbstractServiceConfig serviceConfig:
                    var oldContainer = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer);
                    var revisedContainer = AtgCommunication.AtgContainer.FromBytes(oldContainer.GetBytes()); // Realize a hard copy
                    AbstractServiceConfig.EmbedServiceConfig(revisedContainer, serviceConfig);
                    oldContainer.MergeBlockRevision(revisedContainer);
                    revisedContainer.IncrementAllBlockRevision();
                    EnhancedDataExechange.SetContainer(revisedContainer);
                    break;
            }
        }

        /// <summary>
        /// Builds the config for ServiceName from the container currently held by
        /// EnhancedDataExechange.
        /// </summary>
        public override IDeviceConfig RecvConfig()
        {
            return AbstractServiceConfig.CreateServiceConfig(EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer), ServiceName);
        }

        /// <summary>
        /// A config is accepted only when it is an AbstractServiceConfig and the profile manager
        /// also finds it compatible with this device.
        /// </summary>
        public override bool AcceptsConfig(IDeviceConfig config)
        {
            return config is AbstractServiceConfig && ConfigProfileManager.DevicenIsCompatibleToConfig(config, this);
        }

        /// <summary>
        /// Shows a modal Yes/No warning; only a Yes answer returns true.
        /// </summary>
        public override bool HasConfirmedDeleteConfiguration()
        {
            var resourceDictionary = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");
            return MsgProvider.ShowModalMsg(resourceDictionary["lblConfirm"] as string, resourceDictionary["msgAreYouSureToDeleteConfigAndReboot"], ButtonSetEnum.YesNo, ErrorLevelEnum.Warning, new ButtonStrings("lblDeleteAndReboot", "lblCancel", null, null, I18nMgr)) == ResultEnum.Yes;
        }

        /// <summary>
        /// Overwrites the service's part of the current container with a fresh
        /// AbstractServiceConfig that has only the service name. It sends the container, waits two
        /// seconds, and then reboots the com cards, so the calling thread blocks for at least
        /// eleven seconds.
        /// </summary>
        public override void DeleteConfiguration()
        {
            var container = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer);

            var config = new AbstractServiceConfig(ServiceName);

            AbstractServiceConfig.EmbedServiceConfig(container, config);

            EnhancedDataExechange.SetContainer(container);
            Thread.Sleep(2000);

            RebootAllComCardsInSystem();
        }

        protected override FrameworkElement CreateView()
        {
            return new OPCServiceView { DataContext = this };
        }

        protected override string ReportHeaderTitleKey => "lblHeaderConfigReportOPC";


        /// <summary>
        /// Debug status starts visible.
        /// </summary>
        bool _showDebugStatus = true;

        [System.Xml.Serialization.XmlIgnore]
        public bool ShowDebugStatus
        {
            get => _showDebugStatus;
            set
            {
                _showDebugStatus = value;
                RaisePropertyChanged(nameof(ShowDebugStatus));
            }
        }


        /// <summary>
        /// The tab model is built on first access and then reused; the second tab is shown only in
        /// developer mode.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TabViewModel Tabs => _tabs ?? (_tabs = new TabViewModel
        {
            new LazyTabItem<GenericStatusView>(this, "lblOverview"),
            new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView"){DeveloperModeRequired = true}});

        /// <summary>
        /// Explicit interface member that returns the inherited ActiveComCardName.
        /// </summary>
        string ITunableComCardParameter.ActiveComCardName => ActiveComCardName;
    }
}
