/*
 * Implements the OPC service of a com card. Its configuration lives in container 1 of
 * EnhancedDataExechange. Sending or deleting a config rewrites that container with raised block
 * revisions. A change of the network port or the OPC login type reboots the online com cards, and
 * CheckTunableChanges reports the same two fields as non-tunable. The state machine starts in
 * InitialState, drops to OfflineState on any error, and learns of sent tuning configs through
 * OnConfigSendEvent. It also provides the view and its status tabs.
 */
using DravaRia.AtgCommunication;
using DravaRia.TunableParameters;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.MainViewLayout;
using CommonUIInterfaces.UiMessages;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendySystem;
using IxveRa;
using SeldaRen.Commands;

namespace SeldaRen.Services.OPCService.Default
{
    public class OPCServiceImpl : AbstractCCServiceBase<AbstractServiceConfig>, ITunableComCardParameter, ITabView
    {
        public const string ServiceName = "OPCService";

        private ResourceDictionary _strings;

        protected TabViewModel _tabs = null;

        /// <summary>
        /// Addresses of the network service block and the OPC config block; the tunable check and
        /// InnerSendConfig compare the port and login type found there.
        /// </summary>
        protected BlockAddress _ba_ServiceConfig = new BlockAddress(11, 12, 0);
        protected BlockAddress _ba_OpcConfig = new BlockAddress(11, 2, 0);

        private bool _showDebugStatus = true;

        public OPCServiceImpl(IWendySystem system): base(system)
        {
            // Keeps DisplayName in step with the "lblOpc" text when the language changes.
            I18nMgr.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblOpc", x => x.DisplayName);
        }

        protected override DravaRia.StateMaschine.AbstractState CreateInitialState()
        {
            return new Common.StateMachine.InitialState();
        }

        /// <summary>
        /// Every exception leads to the same OfflineState; the exception itself is not used.
        /// </summary>
        protected override DravaRia.StateMaschine.AbstractState CreateErrorState(Exception ex)
        {
            return new Common.StateMachine.OfflineState();
        }

        protected override IDeviceKey CreateKey(IWendySystem system)
        {
            // The key combines the system key with the service name, giving one service key per
            // system.
            return new WendyBaseInterface.WendyServices.PseudoKey(system.Key, ServiceName);
        }
        protected ResourceDictionary Strings
        {
            get
            {
                // Loaded on first use and cached afterwards.
                if (_strings == null)
                {
                    _strings = I18nMgr.GetResourceDictionary("SeldaRen");
                }
                return _strings;
            }
        }

        /// <summary>
        /// Reports tunable changes only when a running config exists and the new config keeps the
        /// port and login type of the current container. Example: port 4840 on both sides with the
        /// same login type is tunable; a new port of 4841 is not.
        /// </summary>
        public virtual TunableCheckResult CheckTunableChanges(IDeviceConfig config)
        {
            if (RunningConfig == null || RunningConfig.IsUnconfigured)
            {
                return TunableCheckResult.NonTunableChanges;
            }

            AbstractServiceConfig cfg = config as AbstractServiceConfig;

            if (cfg != null)
            {
                // Container 1 holds the configuration currently on the device.
                AtgContainer current = EnhancedDataExechange.GetContainer(1);
                NetworkServiceCfg curNetSrvC = current.GetBlock<NetworkServiceCfg>(_ba_ServiceConfig);

                ComCardOpcConfiguration curContainer = current.GetBlock<ComCardOpcConfiguration>(_ba_OpcConfig);

                NetworkServiceCfg netSrvC = cfg.ConfigContainer.GetBlock<NetworkServiceCfg>(_ba_ServiceConfig);
                ComCardOpcConfiguration container = cfg.ConfigContainer.GetBlock<ComCardOpcConfiguration>(_ba_OpcConfig);
                if (
                    (netSrvC.Port == curNetSrvC.Port) &&
                    (container.Logintype == curContainer.Logintype)
                   )
                {
                    return TunableCheckResult.TunableChangesOnly;
                }
            }
            else
            {
                return TunableCheckResult.NonTunableChanges;
            }
            return TunableCheckResult.NonTunableChanges;
        }

        /// <summary>
        /// Writes the config without the port or login-type check and reboots only on request. It
        /// then tells the state machine that a config was sent.
        /// </summary>
        public void SendTuningConfig(IDeviceConfig config, Boolean rebootAfterSending)
        {
            AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;

            if (serviceConfig != null)
            {
                AtgContainer current = EnhancedDataExechange.GetContainer(1);
                // The current container is rebuilt from its bytes into a separate container, so
                // the config is embedded there rather than into current.
                AtgContainer content = AtgContainer.FromBytes(current.GetBytes());

                AbstractServiceConfig.EmbedServiceConfig(content, serviceConfig, null);

                // Revisions are taken over from current before IncrementAllBlockRevision, so the
                // increment applies to the merged values.
                current.MergeBlockRevision(content);

                content.IncrementAllBlockRevision();

                EnhancedDataExechange.SetContainer(content);

                if (rebootAfterSending)
                {
                    RebootAllComCardsInSystem();
                }

                OnStateMachineEvent(new WendyBaseInterface.StateMachine.StateMachineEvents.OnConfigSendEvent());
            }
        }

        /// <summary>
        /// Same write sequence as SendTuningConfig, using Clone for the copy. Here the reboot is
        /// chosen by comparing the new port and login type with current.
        /// </summary>
        protected override void InnerSendConfig(IDeviceConfig config)
        {
            AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;

            if (serviceConfig != null)
            {
                AtgContainer current = EnhancedDataExechange.GetContainer(1);
                AtgContainer content = (AtgContainer)current.Clone();

                AbstractServiceConfig.EmbedServiceConfig(content, serviceConfig, null);

                current.MergeBlockRevision(content);

                content.IncrementAllBlockRevision();

                EnhancedDataExechange.SetContainer(content);

                // current is the container fetched before SetContainer, so its blocks still hold
                // the values from before this send.
                NetworkServiceCfg curNetSrvC = current.GetBlock<NetworkServiceCfg>(_ba_ServiceConfig);
                ComCardOpcConfiguration curOpcC = current.GetBlock<ComCardOpcConfiguration>(_ba_OpcConfig);

                NetworkServiceCfg netSrvC = serviceConfig.ConfigContainer.GetBlock<NetworkServiceCfg>(_ba_ServiceConfig);
                ComCardOpcConfiguration opcC = serviceConfig.ConfigContainer.GetBlock<ComCardOpcConfiguration>(_ba_OpcConfig);
                if ((netSrvC.Port != curNetSrvC.Port) ||
                   ((opcC.Logintype != curOpcC.Logintype))
                   )
                {
                    RebootAllComCardsInSystem();
                }
            }
        }

        public override IDeviceConfig RecvConfig()
        {
            return AbstractServiceConfig.CreateServiceConfig(EnhancedDataExechange.GetContainer(1), ServiceName, null);
        }

        public override bool AcceptsConfig(IDeviceConfig config)
        {
            // Needs both the service config type and profile compatibility; either one alone is
            // refused.
            return ((config is AbstractServiceConfig) && ConfigProfileManager.DevicenIsCompatibleToConfig(config, this));
        }

        public override bool HasConfirmedDeleteConfiguration()
        {
            ResourceDictionary strings = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");

            // Only an explicit Yes on the modal warning counts as confirmation.
            return MsgProvider.ShowModalMsg(strings["lblConfirm"] as string,
                                              strings["msgAreYouSureToDeleteConfigAndReboot"] as string,
                                              ButtonSetEnum.YesNo,
                                              ErrorLevelEnum.Warning,
                                              new ButtonStrings("lblDeleteAndReboot", "lblCancel", null, null, I18nMgr)) == ResultEnum.Yes;
        }

        public override void DeleteConfiguration()
        {
            AtgContainer current = EnhancedDataExechange.GetContainer(1);

            AbstractServiceConfig defaultServiceConfig = new AbstractServiceConfig(ServiceName);

            // Embeds a fresh default service config into the live container in place.
            AbstractServiceConfig.EmbedServiceConfig(current, defaultServiceConfig, null);
            EnhancedDataExechange.SetContainer(current);

            // Two seconds pass between writing the container and rebooting.
            Thread.Sleep(2000);
            RebootAllComCardsInSystem();
        }

        /// <summary>
        /// Blocks the calling thread: one second after each online com card's Reboot command, then
        /// nine more seconds. Example: three online cards take 3×1+9 = 12 seconds. If the query
        /// itself yields null, the Reboot goes through this service's own CommandExecution instead.
        /// An empty result reboots nothing but still waits.
        /// </summary>
        protected void RebootAllComCardsInSystem()
        {
            IEnumerable<WendyComCardDevice> onlineComCards = System?.GetAllDevice()?.OfType<WendyComCardDevice>()?.Where(x => x.OnlineState == OnlineStateEnum.Online);
            if (onlineComCards != null)
            {
                foreach (WendyComCardDevice cc in onlineComCards)
                {
                    cc.CommandExecution.ExcuteCmd(new Reboot(), null, 0);
                    Thread.Sleep(1000);
                }
            }
            else
            {
                CommandExecution.ExcuteCmd(new Reboot(), null, 0);
            }

            Thread.Sleep(9000);  //wait after reboot.
        }

        protected override FrameworkElement CreateView()
        {
            return new OPCServiceView() { DataContext = this };
        }

        protected override string ReportHeaderTitleKey { get { return "lblHeaderConfigReportOPC"; } }

        [XmlIgnore]
        public bool ShowDebugStatus
        {
            get { return _showDebugStatus; }
            set { _showDebugStatus = value; RaisePropertyChanged("ShowDebugStatus"); }
        }

        [XmlIgnore]
        public TabViewModel Tabs
        {
            get
            {
                // Built on first access; the developer status tab is marked as needing developer
                // mode.
                return _tabs ?? (_tabs = new TabViewModel()
                {
                    new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                    new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView") { DeveloperModeRequired = true },
                });

            }
        }

        string ITunableComCardParameter.ActiveComCardName
        {
            get
            {
                // The explicit interface member forwards to the base property.
                return base.ActiveComCardName;
            }
        }      
    }
}
