using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonUIInterface;
using CommonUIInterface.MainViewLayout;
using GenericUIModule.Views;
using log4net;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using System.Windows;
using JalbeVex.RelayStateMachine;
using JalbeVex.View;
using GenericUIModule;

using CommonUIInterface.Navigation;
using CommonUIInterface.GlobalResources;
using Prism.Ioc;
using Prism.Modularity;
using DravaRia;
using DravaRia.TunableParameters;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

namespace JalbeVex
{
    using ResultEnum = CommonUIInterfaces.UiMessages.ResultEnum;

    public class WendyRelayCardDevice : WendyBaseDevice<AbstractWendyConfig>, ITunableComCardParameter, ITabView
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public WendyRelayCardDevice() 
        {
            this._stateAggregator = new UiStateAggregator();
            // Weak event subscription, so the aggregator does not keep this device alive through
            // its handler.
            PropertyChangedEventManager.AddHandler(_stateAggregator, StateAggregator_PropertyChanged, nameof(UiStateAggregator.State));
            this.DeviceType = new WendyRelayCardDeviceType();
        }

        private readonly UiStateAggregator _stateAggregator;

        protected override AbstractState CreateInitialState()
        {
            return new InitialState();
        }

        protected override AbstractState CreateErrorState(Exception ex)
        {
            // Any error, whatever the exception, moves the device into the maintenance state; the
            // exception itself is not used.
            return new MaintenanceState();
        }

        protected override object CreateView()
        {
            return new RelayCardView { DataContext = this };
        }

        /// <summary>
        /// Shows an overview panel containing state of the device. The overview
        /// is shown on the card in the left hand selection bar.
        /// </summary>
        protected override object CreatePreView()
        {
            return new GenericPreView { DataContext = this };
        }

        /// <summary>
        /// The relay card will take up a width of ten slots.
        /// </summary>
        protected override int RackWidth()
        {
            // Occupies ten slots of the rack layout; changing this shifts the placement of cards
            // to its right.
            return 10;
        }

        /// <summary>
        /// Shows a panel with the front panel of the card.
        /// </summary>
        protected override FrameworkElement CreatePreviewImage()
        {
            return new FrontView { DataContext = this };
        }

        /// <summary>
        /// Shows a panel with the front panel of the card.
        /// </summary>
        protected override FrameworkElement CreateFrontPanelView()
        {
            return new FrontView { DataContext = this };
        }

        /// <summary>
        /// Sends a complete config to the card with matching block revisions.
        /// Merges the block revisions of the devices direct container to the config block.
        /// After sending, the revisions of the config container will be incremented.
        /// </summary>
        public override void SendConfig(IDeviceConfig config)
        {
            // Configs of any other type are silently ignored, and no state machine event is raised
            // for them.
            var wendyConfig = config as WendyRelayConfig;
            
            if (wendyConfig != null)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Send Config to RC: Get current ConfigContainer ({0}) from RC", ConfigBsonHelper.ConfigContainerIndex);
                }
                // Reads the card's current config container so its block revisions can be merged
                // into the outgoing config before sending.
                var directContainer = EnhancedDataExechange.GetContainer(ConfigBsonHelper.ConfigContainerIndex);

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Send Config to RC: Merging ConfigContainer ({0})", ConfigBsonHelper.ConfigContainerIndex);
                }
                directContainer.MergeBlockRevision(wendyConfig.ConfigContainer);

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Send Config to RC: Increment Block Revision in ConfigContainer ({0})", ConfigBsonHelper.ConfigContainerIndex);
                }
                // Revisions are raised after the merge so every sent block is newer than what the
                // card currently holds.
                wendyConfig.ConfigContainer.IncrementAllBlockRevision();
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Send Config to RC: Set ConfigContainer ({0})", ConfigBsonHelper.ConfigContainerIndex);
                }
                // The fixed pauses space out successive container transfers, so one send takes at
                // least five seconds and blocks the calling thread.
                System.Threading.Thread.Sleep(1000);
                EnhancedDataExechange.SetContainer(wendyConfig.ConfigContainer);

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Send Config to RC: Get current MetaContainer ({0}) from RC", ConfigBsonHelper.MetadataContainerIndex);
                }
                System.Threading.Thread.Sleep(1000);
                // The metadata container goes through the same read, merge, increment and write
                // sequence as the config container, always after it.
                var directMetaContainer = EnhancedDataExechange.GetContainer(ConfigBsonHelper.MetadataContainerIndex);

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Send Config to RC: Merging MetaContainer ({0})", ConfigBsonHelper.MetadataContainerIndex);
                }
                directMetaContainer.MergeBlockRevision(wendyConfig.MetaContainer);

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Send Config to RC: Increment Block Revision in MetaContainer ({0})", ConfigBsonHelper.MetadataContainerIndex);
                }
                wendyConfig.MetaContainer.IncrementAllBlockRevision();
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Send Config to RC: Set MetaContainer ({0})", ConfigBsonHelper.MetadataContainerIndex);
                }
                System.Threading.Thread.Sleep(1000);
                EnhancedDataExechange.SetContainer(wendyConfig.MetaContainer);
                System.Threading.Thread.Sleep(2000);
                // Raised only after both containers are written and the final pause has passed.
                OnStateMachineEvent(new OnConfigSendEvent());
            }
        }
        /// <summary>
        /// Returns a complete config of the card with all settings if the card is online.
        /// </summary>
        public override IDeviceConfig RecvConfig()
        {
            // Returns null when the card is not active, so callers must handle a missing config.
            if (OnlineState == OnlineStateEnum.Online)
            {
                return new WendyRelayConfig
                {
                    ConfigContainer = EnhancedDataExechange.GetContainer(ConfigBsonHelper.ConfigContainerIndex),
                    MetaContainer = EnhancedDataExechange.GetContainer(ConfigBsonHelper.MetadataContainerIndex)
                };
            }
            return null;
        }

        /// <summary>
        /// Overwrites the config block and the metadata block with empty blocks instead of removing
        /// them; revisions are incremented first so the card accepts the write.
        /// </summary>
        public override void DeleteConfiguration()
        {
            //Config
            var container = EnhancedDataExechange.GetContainer(ConfigBsonHelper.ConfigContainerIndex);
            System.Threading.Thread.Sleep(500);
            container.IncrementAllBlockRevision();

            var block = new DravaRia.AtgCommunication.BasisInfo();
            block.bsonDoc = new BsonParser.BsonDocument();

            // Block address of the config BasisInfo block inside the config container.
            var address = new BlockAddress(0x0a, 0x01, 0);

            container.SetBlock(address, block);
            EnhancedDataExechange.SetContainer(container);
            System.Threading.Thread.Sleep(500);
            //Meta

            var metaContainer = EnhancedDataExechange.GetContainer(ConfigBsonHelper.MetadataContainerIndex);
            System.Threading.Thread.Sleep(500);
            metaContainer.IncrementAllBlockRevision();

            var metaBlock = new PelraVia.GeneratedCode.MetaDataZip16k();

            // Block address of the metadata block inside the metadata container.
            var metaAddress = new BlockAddress(0x0a, 0x02, 0);

            metaContainer.SetBlock(metaAddress, metaBlock);
            EnhancedDataExechange.SetContainer(metaContainer);
            System.Threading.Thread.Sleep(3000);
        }

        public override void ResetDeviceToFactoryDefault()
        {
            CommandExecution.ExcuteCmd(new ResetToFactoryDefaultCommand(), null, 0);
            // The same event as after a config send is raised, so the state machine treats a
            // factory reset like a new configuration.
            OnStateMachineEvent(new OnConfigSendEvent());
        }

        /// <summary>
        /// Whenever the StatusRoot container is changed this method
        /// is executed and the state information is parsed.
        /// </summary>
        protected override void OnStatusRootChanged()
        {
            base.OnStatusRootChanged();
            // Parsing may change the aggregator's State, which updates InnerState through
            // StateAggregator_PropertyChanged.
            _stateAggregator.Parse(StatusRoot);
        }

        private void StateAggregator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InnerState = _stateAggregator.State;
        }
        
        public override bool CanCreateVirtualClone()
        {
            return true;
        }

        public override IDevice CreateVirtualClone()
        {
            WendyRelayCardDevice clone = new WendyRelayCardDevice();
            // The clone gets a key built from XmlKey, not from this device's Key, and has no
            // socket, rack or slot set.
            clone.Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype);

            if (this.RunningConfigGen != null)
            {
                // The running config is cloned so edits on the virtual device do not affect this
                // one.
                clone.RunningConfigGen = this.RunningConfigGen.Clone();
            }

            return clone;
        }

        // Cache TabCollection to avoid creating every call.
        protected TabViewModel _tabs;

        [XmlIgnore]
        public TabViewModel Tabs
        {
            get
            {
                // Built once on first access; the last three tabs are only shown in developer
                // mode.
                return _tabs ?? (_tabs = new TabViewModel {
                      new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                      new LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                      new LazyTabItem<View.DeveloperCfgView>(this, "lblDeveloperCfgView")
                          {DeveloperModeRequired = true},
                      new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView")
                          {DeveloperModeRequired = true},
                      new LazyTabItem<GenericBsonView>(this, "lblDeveloperBsonView")
                          {DeveloperModeRequired = true}
                  });
            }
        }

        public override bool IsSupportedReportType<T>()
        {
            // True if T is a base type or interface of either report source, not only an exact
            // match.
            return typeof(T).IsAssignableFrom(typeof(ConfigReportRelaySource)) || typeof(T).IsAssignableFrom(typeof(StatusReportSource));
        }

        /// <summary>
        /// Checks if tunable params have changed.
        /// </summary>
        public TunableCheckResult CheckTunableChanges(IDeviceConfig config)
        {
            // Always reports that no reset is needed, whatever the config holds.
            return TunableCheckResult.TunableChangesOnly;
        }

        /// <summary>
        /// Sends config; the reboot flag is not used.
        /// </summary>
        public void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending)
        {
            SendConfig(config);
        }

        public string ActiveComCardName
        {
            get { return DisplayName; }
        }

        public override bool IsUserAllowedToConfigure()
        {
            return SystemUserHasRight(UserRights.WriteCards_KeySwitch);
        }

        public override bool IsUserAllowedToDeleteConfiguration()
        {
            return SystemUserHasRight(UserRights.WriteCards_KeySwitch);
        }

        public override bool IsUserAllowedToReset()
        {
            // Reset is never allowed for any user, independent of rights.
            return false;
        }
    }
}
