/*
 * Runs the Modbus service as a device within a system. Device-list changes and sent configurations
 * are turned into state-machine events. Configuration is written to and read from global data
 * container 1 through EnhancedDataExechange, and a ribbon command starts a mapping update. Report
 * rows are built by combining custom mappings from the running configuration with static mappings
 * generated from all devices. A sync state feeds both the overall config state and a GUI
 * notification flag, and re-evaluates them whenever it changes.
 */
using GenericUIModule.ViewModels;
using GenericUIModule.Views;
using SeldaRen.Services.ModbusService.Profile.Common;
using SeldaRen.Services.ModbusService.StateMaschine;
using log4net;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DravaRia.TunableParameters;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.I18n;
using CommonUIInterface.MainViewLayout;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.Config;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.Modbus;

using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using WendyBaseInterface;
using BsonParser;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Text;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Class to create a Modbus service
    /// </summary>
    public class     ModbusServiceImpl : AbstractCCServiceBase<AbstractServiceConfig>, IReportable,ITunableComCardParameter,ITabView, IModbusService
    {
        #region Constants

        /// <summary>
        /// The name of this service. It must be unique within a system
        /// </summary>
        public new const string ServiceName = "ModbusService";

        /// <summary>
        /// Exposes the constant through the interface, so callers holding only IModbusService get
        /// the same name.
        /// </summary>
        string IModbusService.ServiceName => ServiceName;

        /// <summary>
        /// Each call returns a new UpdateMappingsState instance, so callers never share one state
        /// object.
        /// </summary>
        AbstractState IModbusService.CreateUpdateMappingsState() => new UpdateMappingsState();

        /// <summary>
        /// Default Maximum Bytes for reading and writing metadata blocks in the Global Data
        /// </summary>
        public const int METADATA_MAX_BYTES = 16376;

        #endregion Constants



        

        #region Members
        private AbstractStatusElement        _mbStatusRoot;
        /// <summary>
        /// Created once, on the first call to CreateAdditionalRibbonItems, and reused for every
        /// later call.
        /// </summary>
        private I18nRibbonItem               updateModbusMappingsBtn;
        /// <summary>
        /// Stays null until the ribbon items are built, which is why UpdateEnabledStateOfButtons
        /// uses a null-conditional call.
        /// </summary>
        private DelegateCommand              _updateModbusMappingsCmd;
        private BsonDocument                 _ModbusBsonRoot;
        /// <summary>
        /// Starts true.
        /// </summary>
        private bool                         _showDebugStatus           = true;
        protected TabViewModel               _tabs;
        /// <summary>
        /// Starts as NA and should be changed through SyncState, so the config state and GUI
        /// notification follow the new value.
        /// </summary>
        private   ModbusSyncState            _syncState = ModbusSyncState.NA;
          #endregion


        #region C'Tor

        /// <summary>
        /// Creates an new instance of Modbus service
        /// </summary>
        /// <param name="system"></param>
        public ModbusServiceImpl(IWendySystem system) : base(system)
        {


           
            // Keeps DisplayName tied to the lblModbus resource in SharedDictionaries_Gobal, so the
            // name follows language changes.
            I18nMgr.RegisterPropertyUpdate<ModbusServiceImpl>(this, "SharedDictionaries_Gobal", "lblModbus",
                                                            x => x.DisplayName);
            
            // Every change to the system's device list is forwarded to the state machine as a
            // DeviceListChangeEvent.
            System.DeviceListChanged += System_DeviceListChanged;
        }

        private void System_DeviceListChanged(object sender, EventArgs e)
        {
            OnStateMachineEvent(new DeviceListChangeEvent());
        }


        #endregion

        #region Methods

        /// <summary>
        /// Assigns InnerState directly from the given enum value.
        /// </summary>
        public void SetState(StateEnum state)
        {
            InnerState = state;
        }

        protected override AbstractState CreateInitialState()
        {
            return new InitialState();
        }

        /// <summary>
        /// Every exception leads to an OfflineState, and the exception itself is not passed on.
        /// </summary>
        protected override AbstractState CreateErrorState(Exception ex)
        {
            return new OfflineState();
        }


        protected override IDeviceKey CreateKey(IWendySystem system)
        {
            // Combines the system key with the service name, giving one key per system for this
            // service.
            return new PseudoKey(system.Key, ServiceName);
        }


        /// <inheritdoc cref="ITunableParameter" />
        public TunableCheckResult CheckTunableChanges(IDeviceConfig config)
        {
            // Returns TunableChangesOnly whatever the config holds.
            return TunableCheckResult.TunableChangesOnly;
        }


        /// <inheritdoc cref="ITunableParameter" />
        public void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending)
        {
            // The config is written before the event is raised, so whatever handles
            // OnConfigSendEvent sees the new data in the container.
            InnerSendConfig(config);
            OnStateMachineEvent(new OnConfigSendEvent());
        }



        /// <summary>
        /// Does nothing when config is not an AbstractServiceConfig.
        /// </summary>
        protected override void InnerSendConfig(IDeviceConfig config)
        {
            var new_service_config = config as AbstractServiceConfig;
            if (new_service_config != null)
            {
                var data_container = EnhancedDataExechange.GetContainer(1);
                // Rebuilding from bytes gives a separate container, so embedding the new config
                // leaves the fetched one unchanged.
                var new_data_container = AtgContainer.FromBytes(data_container.GetBytes()); //Bytes needed to be reinitialized

                AbstractServiceConfig.EmbedServiceConfig(new_data_container, new_service_config, null);

                // Revisions from the current container are carried into the new one first, then
                // all of them are raised by one, so the stored blocks end up newer than those
                // being replaced.
                data_container.MergeBlockRevision(new_data_container);
                new_data_container.IncrementAllBlockRevision();

                EnhancedDataExechange.SetContainer(new_data_container);
            }
        }


        /// <inheritdoc cref="IDevice" />
        public override IDeviceConfig RecvConfig()
        {
            // Reads from container 1, the same container that InnerSendConfig and
            // DeleteConfiguration write.
            return AbstractServiceConfig.CreateServiceConfig(EnhancedDataExechange.GetContainer(1),
                                                              ServiceName, null);
        }

        /// <inheritdoc cref="IDevice" />
        public override bool AcceptsConfig(IDeviceConfig config)
        {
            // Both the config type and profile compatibility must pass.
            return (config is AbstractServiceConfig) &&
                ConfigProfileManager.DevicenIsCompatibleToConfig(config, this);;
        }



        #region Properties

        /// <summary>
        /// Left out of XML serialization, like the other view-facing properties.
        /// </summary>
        [XmlIgnore]
        public AbstractStatusElement MbStatusRoot
        {
            get { return _mbStatusRoot; }
            set
            {
                _mbStatusRoot = value;
                RaisePropertyChanged("MbStatusRoot");
            }
        }


        public override void DeleteConfiguration()
        {
            var data_container = EnhancedDataExechange.GetContainer(1);
            // Replaces the stored configuration with an empty config that carries only the service
            // name.
            var idle_config = new AbstractServiceConfig(ServiceName);

            AbstractServiceConfig.EmbedServiceConfig(data_container, idle_config, null);
            EnhancedDataExechange.SetContainer(data_container);

            // Blocks the calling thread for one second after the write.
            global::System.Threading.Thread.Sleep(1000);
        }

        /// <inheritdoc cref="AbstractServiceBase" />
        protected override FrameworkElement CreateView()
        {
            return new ModbusServiceView { DataContext = this };
        }

        public void UpdateModbusMappings()
        {
            OnStateMachineEvent(new DoModbusMappingUpdateEvent());
        }

        /// <summary>
        /// The update button is enabled only when a running config exists, is configured, and the
        /// user holds the WriteCards right.
        /// </summary>
        private bool CanUpdateModbusMappings()
        {
            return ((RunningConfig != null) &&
                !RunningConfig.IsUnconfigured &&
                System.HasUserRight(UserRights.WriteCards));
        }
        #endregion
        #region Reporting
        protected override string ReportHeaderTitleKey
        {
            get
            {
                return "lblHeaderConfigModbusReport";
            }
        }
        #region Ribbon
        protected override System.Collections.Generic.IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
        {
            // A new list is built on each call, but it always holds the same button instance.
            List<RibbonItem> list = new List<RibbonItem>();
            if (updateModbusMappingsBtn == null) {
                ImageSource icon = GlobalResources["ico_table_update"] as ImageSource;
                _updateModbusMappingsCmd = new DelegateCommand(new Action(UpdateModbusMappings), new Func<bool>(CanUpdateModbusMappings));
                updateModbusMappingsBtn = new I18nRibbonItem("SeldaRen", "lblUpdateModbusMappings", _updateModbusMappingsCmd, icon);
            }
            list.Add(updateModbusMappingsBtn);
            return list;
        }

        #endregion
        #region IReportable Members
        /// <summary>
        /// Returns true if this report type is supported
        /// </summary>
        /// <typeparam name="T">The Type of the report</typeparam>
        /// <returns></returns>
        public override bool IsSupportedReportType<T>()
        {
            // Also true for any base type or interface of either source, since T only has to be
            // assignable from it.
            return typeof(T).IsAssignableFrom(typeof(ModbusReportSource)) ||
                    typeof(T).IsAssignableFrom(typeof(StatusReportSource));
        }

        /// <summary>
        /// Returns thema data in the desired field
        /// </summary>
        /// <typeparam name="T">The Type of the report</typeparam>
        /// <returns>IReportData</returns>
        public override T GetReportData<T>()
        {
            // Modbus reports get the Modbus rows plus the base config report; every other type,
            // including StatusReportSource, is handled by the base class.
            if (typeof(T).IsAssignableFrom(typeof(ModbusReportSource)))
            {
                var item_list = new List<ReportModbusItem>();
                item_list.AddRange(GetModbusConfigData());
                return (T)(IReportSource)new ModbusReportSource(item_list) { ConfigData =
                        base.GetReportData<ConfigReportSource>() };
            }
            return base.GetReportData<T>();
        }

        protected virtual List<ReportModbusItem> GetModbusConfigData()
        {
            var allDevices = System.GetAllDevice().OfType<WendyBaseDevice>();
            var config = RunningConfig?.ConfigBson;
            // A missing config or profile name gives "NotFound", which matches no case and ends in
            // an empty list.
            var profileName = config == null ? "NotFound" : config.GetElementValueOrFallback<string>("Info.Profile.Name", "NotFound");
            // The swap setting from the running config container is passed to mapping generation,
            // so static rows use the same layout as the device.
            var swapHoldingRegisterRangesEnabled = ModbusHoldingRegisterViewModel.GetSwapHoldingRegisterRangesEnabled(RunningConfig?.ConfigContainer);
            switch (profileName)
            {
                case "FreeAssignableModbusProfile":
                    {
                        IEnumerable<WendyModbusMappingSet> mbSets = UpdateMappingsState.CreateModbusMapping( allDevices,
                                                                        System.InterfaceVersion,
                                                                        swapHoldingRegisterRangesEnabled,
                                                                        true); //we need usePlainInfo for report generation
                        // Uses reflection to gather every property of WendyModbusMappingSet whose
                        // type can hold a ModbusRange.
                        var ranges = typeof(WendyModbusMappingSet).GetProperties()
                                     .Where(x => (x.PropertyType.IsAssignableFrom(typeof(ModbusRange))));
                        foreach (var wendyModbusMappingSet in mbSets)
                        {
                            foreach (var range in ranges)
                            {
                                var rangeInfo = range.GetValue(wendyModbusMappingSet) as ModbusRange;

                                // Only InputRegister and Register ranges keep their mappings, so
                                // the static rows for this profile cover just those two register
                                // types.
                                if ((rangeInfo != null) && ((rangeInfo.Registertype != (int)ModbusRangeRegisterType.InputRegister) &&
                                    (rangeInfo.Registertype != (int)ModbusRangeRegisterType.Register)))
                                {
                                    rangeInfo.ModbusMapping.Clear(); //static data must not be shared by custom data
                                }
                            }
                        }
                        // Static rows are ordered by register type, then address, rack and slot.
                        var staticData = ModbusReportHelper.GetMbTable(mbSets, allDevices).OrderBy(x => x.registerType)
                                                .ThenBy(x => x.addr).ThenBy(x => x.Rack).ThenBy(x => x.Slot)
                                                .Select(x => CreateStaticReportModbusItem(x));

                        // Custom rows are ordered by group counter first, so each assigned group
                        // stays together.
                        var customData = ModbusReportHelper.GetMbTable(allDevices, RunningConfig.ConfigBson)
                            .OrderBy(x => x.GroupCounter).ThenBy(x => x.Rack).ThenBy(x => x.Slot)
                            .ThenBy(x => x.registerType).ThenBy(x => x.addr)
                            .Select(x => CreateCustomReportModbusItem(x));

                        // Custom rows come first and static rows follow, matching the int.MaxValue
                        // group number set on static items.
                        return customData.Concat(staticData).ToList();
                    }
                case "ModbusServiceProfile":
                    {
                        // Unlike the free-assignable profile, no ranges are cleared here, so
                        // static rows cover every range type.
                        var staticSourceDevices = UpdateMappingsState.CreateModbusMapping(allDevices,
                                                            System.InterfaceVersion,
                                                            swapHoldingRegisterRangesEnabled,
                                                            true); //we need usePlainInfo for report generation
                        var staticData = ModbusReportHelper.GetMbTable(staticSourceDevices, allDevices).OrderBy(x => x.registerType)
                                                .ThenBy(x => x.addr).ThenBy(x => x.Rack).ThenBy(x => x.Slot)
                                                .Select(x => CreateStaticReportModbusItem(x));

                        var customData = ModbusReportHelper.GetMbTable(allDevices, RunningConfig.ConfigBson)
                            .OrderBy(x => x.GroupCounter).ThenBy(x => x.Rack).ThenBy(x => x.Slot)
                            .ThenBy(x => x.registerType).ThenBy(x => x.addr)
                            .Select(x => CreateCustomReportModbusItem(x));

                        return customData.Concat(staticData).ToList();
                    }
            }
            return new List<ReportModbusItem>();
        }

        /// <summary>
        /// Channel removes the Rack/Slot prefix and "root.Data.", e.g.
        /// "X.Rack1.Slot2.root.Data.Temp" becomes "X.Temp". Value drops one pair of outer brackets,
        /// e.g. "[Ready: 1]" becomes "Ready: 1". Text containing other characters, such as a
        /// hyphen, is left unchanged.
        /// </summary>
        private ReportModbusItem CreateStaticReportModbusItem(MBTableItem x)
        {
            return new ReportModbusItem()
            {
                RegisterMappingCategoryName = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal")["lblModbusStaticRegisterGroup"] as string,
                RegisterMappingCategory = 0,
                GroupNumber = int.MaxValue, //static mappings should be shown last
                GroupName = x.GroupInfo,
                Register = x.registerType,
                RegisterNo = x.addr,
                Type = x.DataType,
                Rack = x.Rack,
                Slot = x.Slot,
                Channel = Regex.Replace(x.DataScr, @"^(.*)(Rack[0-9]+\.Slot[0-9]+\.)(root\.Data\.)(.*$)", @"$1$4"),
                Value = string.IsNullOrEmpty(x.Info) ? "" : Regex.Replace(x.Info, @"^(\[?)([\s\w:\.]+)(\]?)$", @"$2")
            };
        }
        /// <summary>
        /// Custom rows get category -1 and keep their group counter, while static rows use category
        /// 0.
        /// </summary>
        private ReportModbusItem CreateCustomReportModbusItem(MBTableItem x)
        {
            var retVal = new ReportModbusItem();
            
            retVal.RegisterMappingCategoryName = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal")["lblInputRegistersAssigned"] as string;
            retVal.RegisterMappingCategory = -1;
            retVal.GroupNumber = x.GroupCounter;
            retVal.GroupName = x.GroupInfo;
            retVal.Register = x.registerType;
            retVal.RegisterNo = x.addr;
            retVal.Type = x.DataType;
            retVal.Rack = x.Rack;
            retVal.Slot = x.Slot;
            // Rack and slot are padded to two digits, e.g. rack 3 and slot 12 give "R:03,S:12 - "
            // before the shortened data source.
            retVal.Channel = $"R:{x.Rack.ToString().PadLeft(2, '0')},S:{x.Slot.ToString().PadLeft(2, '0')} - " +
                                    Regex.Replace(x.DataScr,
                                    @"^(.*)(Rack[0-9]+\.Slot[0-9]+\.)(root\.Data\.)(.*$)",
                                    @"$1$4");
                // There is a convention that information in square brackets shall be stored in value part of the ReportModbusItem.Value
            // These cases are usually for enumeration the text part shall be kept, and only the numeration number shall be transfered to value part
            // Example: [2] Fault Slot 02 ( Type ) -> 0: [2] Fault Slot 02 ( Type ) 1: 2
            retVal.Value = string.IsNullOrEmpty(x.Info) ? "" :
                            Regex.Replace(x.Info, @"^([^\[]*)(\[?)([^\]]*)(\]?)(.*)$", @"$1$3$5");

            return retVal;
        }

        #endregion
        #endregion
        #endregion
        #region ITabViewParent Implementation
        [XmlIgnore]
        public bool ShowDebugStatus
        {
            get { return _showDebugStatus;  }
            set
            {
                _showDebugStatus = value;
                RaisePropertyChanged("ShowDebugStatus");
            }
        }


        [XmlIgnore]
        public BsonDocument ModbusBsonRoot
        {
            get { return _ModbusBsonRoot; }
            set
            {
                _ModbusBsonRoot = value;
                RaisePropertyChanged("ModbusBsonRoot");
            }
        }

        /// <summary>
        /// Built on first access and then cached.
        /// </summary>
        [XmlIgnore]
        public TabViewModel Tabs
        {
            get
            {
                if (_tabs == null)
                {
                    // The overview tab is always listed, while the BSON and developer-status tabs
                    // require developer mode.
                    _tabs = new TabViewModel()
                    {
                            new LazyTabItem<GenericStatusView>(this,"lblOverview"),
                            new LazyTabItem<GenericModbusBsonView>(this,"lblDeveloperModbusBsonView")
                                { DeveloperModeRequired = true },
                            new LazyTabItem<GenericDeveloperStatusView>(this,"lblDeveloperStatusView")
                                {DeveloperModeRequired = true}
                    };
                }

                return _tabs;
            }
        }

        #endregion

        public ModbusSyncState SyncState
        {
            get => _syncState;
            set{
                // Setting the same value does nothing, so the property notification, the
                // config-state check and the GUI update run only on a real change.
                if(_syncState!=value){
                _syncState=value;RaisePropertyChanged("SyncState");CheckConfigState();
                // Sets the ModbusNotInSync notification flag on the GUI thread, true only for
                // NotInSync. If the status node or that element is missing, the flag is silently
                // skipped.
                var statusNode=StatusRoot as StatusNodeElement;if(statusNode!=null){var runtimeStatus=statusNode["GUI.Notification.Info.ModbusNotInSync.State.1.State"]as BoolStatusValueElement;if(runtimeStatus!=null){CommonUIInterface.UiTaskHandler.UiTaskHandler.DoInGUISync(delegate()
                {runtimeStatus.Value=value==ModbusSyncState.NotInSync;});}}}}}

        public override void CheckConfigState(){
            // Maps the sync state to NotInSync or Configured and keeps whichever of that and the
            // editor's state is worse. For example, NotInSync outranks a config the editor judges
            // Configured.
            var otherState=ConfigEditor.GetConfigState(this);var modbusState=SyncState==ModbusSyncState.NotInSync?ConfigStateEnum.NotInSync:ConfigStateEnum.Configured;ConfigState=GenericUIModule.UiStateAggregator.GetWorstState(otherState,modbusState);}

        /// <summary>
        /// Default limit for metadata block reads and writes, 16376 bytes; subclasses may override
        /// it.
        /// </summary>
        public virtual int GetMetaDataMaxBytes()
        {
            return METADATA_MAX_BYTES;
        }


        protected override void UpdateEnabledStateOfButtons()
        {
            // Re-evaluates CanUpdateModbusMappings on the GUI thread; this has no effect before
            // the ribbon command exists.
            UiTaskHandler.DoInGUISync(() =>
            {

                _updateModbusMappingsCmd?.
                    RaiseCanExecuteChanged();
            });
        }
        #region ITunableParameter Members

        /// <summary>
        /// Forwards the interface member to the inherited ActiveComCardName.
        /// </summary>
        string ITunableComCardParameter.ActiveComCardName => ActiveComCardName;

        #endregion //   ITunableParameter Members
    }
}
