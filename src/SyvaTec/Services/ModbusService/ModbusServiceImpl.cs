/*
 * Runs a Modbus service inside the host system as a state machine. The machine is driven by
 * device-list changes, config sends and mapping-update requests, and its configuration lives in
 * the config container of the shared data exchange. Four state properties are set by status-root
 * observers, by SetState and by config sends; each change is mirrored into a notification flag
 * where one exists and folded into InnerState. A ribbon command posts the mapping-update event,
 * but only while a configured running config and card-write rights exist. Reports build a register
 * table that depends on the profile name, from the generated mapping plus user-assigned registers,
 * with the custom entries first.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DravaRia.TunableParameters;
using SyvaTec.Services.ModbusService.Profile.Common;
using SeldaRen.Services.ModbusService.StateMaschine;
using BsonParser;
using ByteSerializer;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.MainViewLayout;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule;
using GenericUIModule.ViewModels;
using GenericUIModule.Views;
using log4net;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyServices;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using WendyBaseInterface.Modbus;
using static CommonUIInterface.UiTaskHandler.UiTaskHandler;
using SeldaRen.Services.ModbusService;

namespace SyvaTec.Services.ModbusService
{
    public class ModbusServiceImpl : AbstractCPServiceBase<AbstractServiceConfig>,
        IReportable, ITunableComCardParameter, ITabView, IModbusService
    {
        /// <summary>
        /// Serves as the service's name for IModbusService, and as the config entry name when
        /// reading or deleting the configuration.
        /// </summary>
        public const string ServiceName = "TelterenModbusService";

        string IModbusService.ServiceName => ServiceName;

        /// <summary>
        /// Returns a new state object on each call, so callers never share one instance.
        /// </summary>
        AbstractState IModbusService.CreateUpdateMappingsState() => new StateMaschine.UpdateMappingsState();

        private AbstractStatusElement _mbStatusRoot;



        /// <summary>
        /// Only read through the virtual GetMetaDataMaxBytes, so a derived type can report a
        /// different limit.
        /// </summary>
        public const int METADATA_MAX_BYTES = 32760;

        public ModbusServiceImpl(WendyBaseInterface.WendySystem.IWendySystem system) : base(system)
        {

            //Multi language settings
            I18nMgr.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblModbus", (x) => x.DisplayName);

            // A true status bool maps to Ok and false maps to NA; the property setter recomputes
            // InnerState only when the value actually changes.
            StatusRootObserver.RegisterForStatusRootUpdates<BoolStatusValueElement, bool>(
                Profile.Common.ModbusServiceProfileHelpers.ModbusCPU2BsonPath, isValid => ModbusCPU2DataDiodeState = isValid ? StateEnum.Ok : StateEnum.NA);
            StatusRootObserver.RegisterForStatusRootUpdates<BoolStatusValueElement, bool>(
                Profile.Common.ModbusServiceProfileHelpers.CPLanDisabled2BsonPath, isValid => Lan2OfCPDisabledState = isValid ? StateEnum.Ok : StateEnum.NA);

            // Each device-list change is turned into a DeviceListChangeEvent for the state
            // machine.
            system.DeviceListChanged += System_DeviceListChanged;
        }

        StateEnum _modbusMappingState = StateEnum.NA;
        [XmlIgnore]
        public StateEnum ModbusMappingState
        {
            get => _modbusMappingState;
            set
            {
                // SetProperty returns true only on a real change, so setting the same value again
                // leaves the notification flag and InnerState untouched.
                if (SetProperty(ref _modbusMappingState, value))
                {
                    if (StatusRoot is StatusNodeElement statusGroup)
                    {
                        // The interpolation inserts the constant 1, so the key looked up is
                        // "...ModbusSourceUnavailable.State.1.State". The flag is true only while
                        // the state is Busy, and it is skipped if that node is missing or is not a
                        // bool element.
                        if (statusGroup[$"GUI.Notification.Warning.ModbusSourceUnavailable.State.{1}.State"] is BoolStatusValueElement state)
                            state.Value = value == StateEnum.Busy;
                    }
                    UpdateInnerState();
                }
            }
        }




        StateEnum _modbusMappingInfoState = StateEnum.NA;
        [XmlIgnore]
        public StateEnum ModbusMappingInfoState
        {
            get => _modbusMappingInfoState;
            set
            {
                if (SetProperty(ref _modbusMappingInfoState, value))
                {
                    if (StatusRoot is StatusNodeElement statusGroup)
                    {
                        // This follows the same pattern as the mapping state, but drives the info
                        // notice; the flag is true only while the state is Busy.
                        if (statusGroup[$"GUI.Notification.Info.ModbusSourceUpdate.State.{1}.State"] is BoolStatusValueElement state)
                            state.Value = value == StateEnum.Busy;
                    }
                    UpdateInnerState();
                }
            }
        }

        StateEnum _modbusCPU2DataDiodeState = StateEnum.NA;
        [XmlIgnore]
        public StateEnum ModbusCPU2DataDiodeState
        {
            get => _modbusCPU2DataDiodeState;
            set
            {
                if (SetProperty(ref _modbusCPU2DataDiodeState, value))
                {
                    UpdateInnerState();
                }
            }
        }

        StateEnum _lan2OfCPDisabledState = StateEnum.NA;
        [XmlIgnore]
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
            // Combines the four states through the aggregator's worst-state rule, so one bad state
            // decides InnerState whatever the other three are.
            InnerState = UiStateAggregator.GetWorstState(ModbusCPU2DataDiodeState, ModbusMappingState, ModbusMappingInfoState, Lan2OfCPDisabledState);

        }

        /// <summary>
        /// The state of the mapping that the update state builds.
        /// </summary>
        public void SetState(StateEnum state)
        {
            // Goes through the property setter, so the warning flag and InnerState update along
            // with the value.
            ModbusMappingState = state;
        }
        private void System_DeviceListChanged(object sender, EventArgs e)
        {
            OnStateMachineEvent(new DeviceListChangeEvent());
        }

        protected override AbstractState CreateInitialState()
        {
            return new InitialState();
        }

        protected override AbstractState CreateErrorState(Exception ex)
        {
            // Every exception, whatever its type, leads to OfflineState; ex is not inspected.
            return new OfflineState();
        }

        protected override IDeviceKey CreateKey(WendyBaseInterface.WendySystem.IWendySystem system)
        {
            // The key is made from the system key plus a fixed tag, giving one key per system.
            return new PseudoKey(system.Key, "ModbusService");
        }

        public TunableCheckResult CheckTunableChanges(IDeviceConfig config)
        {
            // Returns the same result for any config without looking at it.
            return TunableCheckResult.TunableChangesOnly;
        }

        public void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending)
        {
            // The container is written before OnConfigSendEvent is raised, so the event always
            // follows the write.
            InnerSendConfig(config);
            OnStateMachineEvent(new OnConfigSendEvent());
        }

        protected override void InnerSendConfig(IDeviceConfig config)
        {
            // Pending is set first for any config, even one that is not an AbstractServiceConfig
            // and so writes nothing.
            ModbusMappingInfoState = StateEnum.Pending;

            if (config is AbstractServiceConfig abstractSvcconfig)
            {
                // Read-modify-write: the current config container is fetched, a revised container
                // is built from it, and that container is stored back.
                var myContainer = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer);
                var newContainer = abstractSvcconfig.CreateRevisedContainer(myContainer);
                EnhancedDataExechange.SetContainer(newContainer);
            }
        }

        public override IDeviceConfig RecvConfig()
        {
            // Reads the entry named ServiceName from the config container.
            return AbstractServiceConfig.CreateServiceConfig(EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer), ServiceName);
        }

        public override bool AcceptsConfig(IDeviceConfig config)
        {
            // Both the type check and the profile compatibility check must pass; because of
            // short-circuiting, the profile check runs only for an AbstractServiceConfig.
            return config is AbstractServiceConfig
            && ConfigProfileManager.DevicenIsCompatibleToConfig(config, this);
        }

        #region Abstract status elements
        [XmlIgnore]
        public AbstractStatusElement MbStatusRoot
        {
            get { return _mbStatusRoot; }
            set
            {
                _mbStatusRoot = value;
                RaisePropertyChanged(nameof(MbStatusRoot));
            }
        }
        #endregion Abstract status elements

        public override void DeleteConfiguration()
        {
            // Embeds an empty config named ServiceName into the existing container, then writes
            // the whole container back.
            var myContainer = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.ConfigContainer);

            var emptyConfig = new AbstractServiceConfig(ServiceName);
            AbstractServiceConfig.EmbedServiceConfig(myContainer, emptyConfig);
            EnhancedDataExechange.SetContainer(myContainer);
            // Blocks the calling thread for one second after the container is written, before
            // returning.
            global::System.Threading.Thread.Sleep(1000);
            
        }

        protected override FrameworkElement CreateView()
        {
            return new ModbusServiceView() { DataContext = this };
        }



        [XmlIgnore]
        public BsonDocument ModbusBsonRoot
        {
            get
            {
                return _ModbusBsonRoot;
            }
            set
            {
                _ModbusBsonRoot = value;
                RaisePropertyChanged(nameof(ModbusBsonRoot));
            }
        }
        private I18nRibbonItem updateModbusMappingsBtn;
        private DelegateCommand _updateModbusMappingsCmd;
        private BsonDocument _ModbusBsonRoot;

        public void UpdateModbusMappings()
        {
            // The mapping update does not run here; the event is posted and the state machine
            // handles it.
            OnStateMachineEvent(new DoModbusMappingUpdateEvent());
        }

        bool CanUpdateModbusMappings()
        {
            // All three conditions must hold: a running config exists, it is not unconfigured, and
            // the user has the card-write right. Otherwise the ribbon command cannot execute.
            return RunningConfig != null
                && !RunningConfig.IsUnconfigured
                && System.HasUserRight(UserRights.WriteCards);
        }

        protected override string ReportHeaderTitleKey => "lblHeaderConfigModbusReport";

        protected override IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
        {
            List<RibbonItem> result = new List<RibbonItem>();
            // The button and command are built only on the first call and reused afterwards; each
            // call returns a new list holding that same button.
            if (updateModbusMappingsBtn == null)
            {
                var icoFmu = GlobalResources["ico_table_update"] as ImageSource;
                _updateModbusMappingsCmd = new DelegateCommand(UpdateModbusMappings, CanUpdateModbusMappings);
                updateModbusMappingsBtn = new I18nRibbonItem("SyvaTec", "lblUpdateModbusMappings", _updateModbusMappingsCmd, icoFmu);
            }
            result.Add(updateModbusMappingsBtn);
            return result;
        }

        public override bool IsSupportedReportType<T>()
        {
            // IsAssignableFrom in this direction accepts T equal to either report type or any base
            // type or interface of it, for example object.
            return typeof(T).IsAssignableFrom(typeof(ModbusReportSource)) || typeof(T).IsAssignableFrom(typeof(StatusReportSource));
        }

        /// <summary>
        /// Only ModbusReportSource is built here. StatusReportSource passes IsSupportedReportType
        /// and is left to the base class.
        /// </summary>
        public override T GetReportData<T>()
        {
            // This check runs first, so a T that both report types satisfy, such as object, yields
            // a ModbusReportSource.
            if (typeof(T).IsAssignableFrom(typeof(ModbusReportSource)))
            {
                List<ReportModbusItem> modbusItemList = new List<ReportModbusItem>();
                modbusItemList.AddRange(GetModbusConfigData());
                // The cast goes through object because T is generic; the base config report is
                // attached as ConfigData.
                return (T)(object)new ModbusReportSource(modbusItemList) { ConfigData = base.GetReportData<ConfigReportSource>() };
            }
            return base.GetReportData<T>();
        }
        protected virtual List<ReportModbusItem> GetModbusConfigData()
        {
            // Only devices of type WendyBaseDevice are taken into the mapping and tables.
            var devices = System.GetAllDevice().OfType<WendyBaseDevice>();

            var configBson = RunningConfig?.ConfigBson;
            // A missing running config and a missing profile element both give "NotFound", which
            // falls to the default branch and an empty list. Both named branches therefore run
            // only with a non-null ConfigBson, so RunningConfig is non-null there.
            string profileName = configBson == null
                                 ? "NotFound"
                                 : configBson.GetElementValueOrFallback("Info.Profile.Name", "NotFound");
            // Receives a null container when there is no running config.
            var swapHoldingRegisterRangesEnabled = SeldaRen.Services.ModbusService.Profile.Common.ModbusHoldingRegisterViewModel.GetSwapHoldingRegisterRangesEnabled(RunningConfig?.ConfigContainer);
            switch (profileName)
            {
                case "TelterenFreeAssignableModbusProfile":
                    var freeModus = StateMaschine.UpdateMappingsState.CreateModbusMapping(devices, System.InterfaceVersion, swapHoldingRegisterRangesEnabled, true);
                    var propertiesFree = typeof(WendyBaseInterface.Modbus.WendyModbusMappingSet)
                         .GetProperties()
                         .Where(x => x.PropertyType.IsAssignableFrom(typeof(ModbusRange)));
                    foreach (var item in freeModus)
                    {
                        foreach (var prop in propertiesFree)
                        {
                            // Reflection picks the properties typed ModbusRange or a base of it.
                            // On every generated mapping set, each such range whose Registertype
                            // is neither 3 nor 4 has its mapping cleared, so only those two
                            // register types reach the dynamic table.
                            if (prop.GetValue(item) is ModbusRange range)
                            {
                                if (range.Registertype != 3 && range.Registertype != 4)
                                {
                                    range.ModbusMapping.Clear();
                                }
                            }
                        }
                    }

                    // Generated entries are sorted by register type, then address, then rack and
                    // slot.
                    var dynamicItems = ModbusReportHelper.GetMbTable(freeModus, devices)
                                             .OrderBy(x => x.registerType)
                                             .ThenBy(x => x.addr)
                                             .ThenBy(x => x.Rack)
                                             .ThenBy(x => x.Slot)
                                             .Select(x => CreateStaticReportModbusItem(x));

                    // User-assigned entries are sorted by group, then rack, slot, register type
                    // and address.
                    var items = ModbusReportHelper.GetMbTable(devices, RunningConfig.ConfigBson)
                                                      .OrderBy(x => x.GroupCounter)
                                                      .ThenBy(x => x.Rack)
                                                      .ThenBy(x => x.Slot)
                                                      .ThenBy(x => x.registerType)
                                                      .ThenBy(x => x.addr)
                                                      .Select(x => CreateCustomReportModbusItem(x));
                    // Custom entries come first, followed by the generated ones.
                    return items.Concat(dynamicItems).ToList();
                case "TelterenModbusServiceProfile":
                    // Same as the free-assignable profile, except that no register type is cleared
                    // before building the table.
                    var registers = ModbusReportHelper.GetMbTable(StateMaschine.UpdateMappingsState.CreateModbusMapping(devices, System.InterfaceVersion, swapHoldingRegisterRangesEnabled, true), devices);
                    var userRegisters = ModbusReportHelper.GetMbTable(devices, RunningConfig.ConfigBson);

                    var staticItems = registers.OrderBy(x => x.registerType)
                                               .ThenBy(x => x.addr)
                                               .ThenBy(x => x.Rack)
                                               .ThenBy(x => x.Slot)
                                               .Select(x => CreateStaticReportModbusItem(x));

                    var registerItemsWord = userRegisters.OrderBy(x => x.GroupCounter)
                                                      .ThenBy(x => x.Rack)
                                                      .ThenBy(x => x.Slot)
                                                      .ThenBy(x => x.registerType)
                                                      .ThenBy(x => x.addr)
                                                      .Select(x => CreateCustomReportModbusItem(x));

                    // Custom entries come first here as well.
                    return registerItemsWord.Concat(staticItems).ToList();

                default:
                    break;
            }
            // Reached for any profile name other than the two handled above.
            return new List<ReportModbusItem>();
        }

        private ReportModbusItem CreateStaticReportModbusItem(MBTableItem x)
        {
            // Static items get category 0 and GroupNumber int.MaxValue. Channel drops the
            // "RackN.SlotM.root.Data." segment: "Dev.Rack1.Slot2.root.Data.Temp" becomes
            // "Dev.Temp", and input without a match stays unchanged. Value strips one enclosing
            // bracket pair: "[Run: 1.0]" becomes "Run: 1.0", while "a-b" does not match because of
            // the hyphen and stays as it is.
            return new ReportModbusItem
            {
                RegisterMappingCategoryName = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal")["lblModbusStaticRegisterGroup"] as string,
                RegisterMappingCategory = 0,
                GroupNumber = int.MaxValue,
                GroupName = x.GroupInfo,
                Register = x.registerType,
                RegisterNo = x.addr,
                Type = x.DataType,
                Rack = x.Rack,
                Slot = x.Slot,
                Channel = Regex.Replace(x.DataScr, @"^(.*)(Rack[0-9]+\.Slot[0-9]+\.)(root\.Data\.)(.*$)", "$1$4"),
                Value = string.IsNullOrEmpty(x.Info) ? "" : Regex.Replace(x.Info, @"^(\[?)([\s\w:\.]+)(\]?)$", "$2")
            };
        }

        private ReportModbusItem CreateCustomReportModbusItem(MBTableItem x)
        {
            ReportModbusItem res = new ReportModbusItem();
            res.RegisterMappingCategoryName = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal")["lblInputRegistersAssigned"] as string;
            // Category -1 marks user-assigned entries, unlike the 0 used for static ones; the
            // group number comes from the item.
            res.RegisterMappingCategory = -1;
            res.GroupNumber = x.GroupCounter;
            res.GroupName = x.GroupInfo;
            res.Register = x.registerType;
            res.RegisterNo = x.addr;
            res.Type = x.DataType;
            res.Rack = x.Rack;
            res.Slot = x.Slot;
            // Rack 3 and slot 12 give the prefix "R:03,S:12 - "; PadLeft never truncates, so rack
            // 123 stays "123". For Value, only the first '[' and the first following ']' are
            // removed: "Speed [rpm] max" becomes "Speed rpm max".
            res.Channel = "R:" + x.Rack.ToString().PadLeft(2, '0') + ",S:" + x.Slot.ToString().PadLeft(2, '0') + " - "
                          + Regex.Replace(x.DataScr, @"^(.*)(Rack[0-9]+\.Slot[0-9]+\.)(root\.Data\.)(.*$)", "$1$4");
            // Removes the brackets but keeps the text around them.
            res.Value = string.IsNullOrEmpty(x.Info) ? "" : Regex.Replace(x.Info, @"^([^\[]*)(\[?)([^\]]*)(\]?)(.*)$", "$1$3$5");



            return res;
        }

        [XmlIgnore]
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
        /// Debug status is shown by default.
        /// </summary>
        bool _showDebugStatus = true;

        [XmlIgnore]
        public TabViewModel Tabs
        {
            get
            {
                // The tabs are built once on first access and then reused; two of the three
                // require developer mode.
                if (_tabs == null)
                {
                    _tabs = new TabViewModel
                    {
                        new LazyTabItem<GenericStatusView>(this,"lblOverview"),
                        new LazyTabItem<GenericModbusBsonView>(this,"lblDeveloperModbusBsonView"){DeveloperModeRequired=true},
                        new LazyTabItem<GenericDeveloperStatusView>(this,"lblDeveloperStatusView"){DeveloperModeRequired=true}
                    };
                }
                return _tabs;
            }
        }
        private TabViewModel _tabs;

        public ModbusSyncState SyncState
        {
            get => _syncState;
            set
            {
                // The equality guard means setting the same value raises no event and causes no
                // recomputation.
                if (_syncState != value)
                {
                    _syncState = value;
                    RaisePropertyChanged(nameof(SyncState));
                    // The config state is recomputed before the notification flag is updated.
                    CheckConfigState();

                    if (StatusRoot is StatusNodeElement statusGroup)
                    {
                        if (statusGroup[$"GUI.Notification.Info.ModbusNotInSync.State.{1}.State"] is BoolStatusValueElement state)
                        {
                            // The flag write is run through DoInGUISync; it is true only for
                            // NotInSync.
                            DoInGUISync(() => state.Value = value == ModbusSyncState.NotInSync);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// NotInSync raises the config state to at least NotInSync, and the worse of the two
        /// states wins.
        /// </summary>
        public override void CheckConfigState()
        {
            var myConfigState = ConfigEditor.GetConfigState(this);
            var compState = SyncState == ModbusSyncState.NotInSync ? ConfigStateEnum.NotInSync : ConfigStateEnum.Configured;
            ConfigState = UiStateAggregator.GetWorstState(myConfigState, compState);
        }

        public virtual int GetMetaDataMaxBytes()
        {
            return METADATA_MAX_BYTES;
        }
        private ModbusSyncState _syncState;
        /// <summary>
        /// Explicit implementation that forwards to the inherited ActiveComCardName.
        /// </summary>
        string ITunableComCardParameter.ActiveComCardName => ActiveComCardName;

        protected override void UpdateEnabledStateOfButtons()
        {
            // The null-conditional is needed because the command exists only after the ribbon
            // items have been created; this re-evaluates CanUpdateModbusMappings on the GUI
            // thread.
            DoInGUISync(() => _updateModbusMappingsCmd?.RaiseCanExecuteChanged());
        }
    }
}
