/*
 * Builds the configuration profile for a communication card. A set of view models holds the
 * editable settings, and the profile moves them between those models and a device configuration
 * container. The constructor creates the models through overridable factory methods, relays their
 * HasChanges notifications to the profile and links the configuration and mobile app service
 * models to each other. WriteToContainer stores each model's settings, then fills BSON metadata
 * with profile identity, status widgets, hardware fields and command entries, each bound to block
 * data sources. ReadFromContainer loads the models from the same container blocks, then checks the
 * stored profile name and version and throws on a mismatch.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.Properties;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Mvvm;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using IxveRa.Profile.OPCData;
using IxveRa.Profile.WidgetData;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;

namespace IxveRa.Profile
{
    /// <summary>
    /// Holds one instance of each settings view model for its whole lifetime. The mobile app model
    /// exists only when IsSupportingMobileApp was true during construction. Every member that
    /// touches that model either checks it for null or checks that property first.
    /// </summary>
    public class WendyComCardProfile : AbstractWendyConfigProfile
    {
        /// <summary>
        /// Creates a fresh device-type object on each read just to take its display name. The
        /// constructor reads it once to label the basic view model, and a subclass can override it
        /// to supply another default name.
        /// </summary>
        protected virtual string DefaultCardName
        {
            get { return new WendyComCardDeviceType().DisplayName; }
        }

        /// <summary>
        /// WriteModbusStructureVersion writes these as three separate status entries: grouping
        /// version 1, and structure version 2.5 split into a major and a minor part.
        /// </summary>
        private const uint MODBUS_GROUPING_STRUCTURE_VERSION = 1;
        private const uint MODBUS_STRUCTURE_VERSION_MAJOR = 2;
        private const uint MODBUS_STRUCTURE_VERSION_MINOR = 5;

        /// <summary>
        /// Stored under Profile.Name on write and compared exactly on read, so a container written
        /// with any other name fails ReadMetaDataFromContainer.
        /// </summary>
        public const string PROFILE_NAME = "WendyComCardProfile";
        /// <summary>
        /// Makes the same round trip as PROFILE_NAME, under Profile.Version. Because the comparison
        /// is exact, changing this string makes containers written with the old value fail to load
        /// in this profile.
        /// </summary>
        public const string PROFILE_VERSION = "0.0";

        /// <summary>
        /// A single instance shared by all profiles; only AddCardInfo reads it, to pass the module
        /// type.
        /// </summary>
        protected static readonly ModuleTypes moduleTypes = new ModuleTypes();
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        #region Property

        /// <summary>
        /// Set once in the constructor through CreateBasicViewModel. BasicSetting exposes it as
        /// WendyMonitorBasicViewModel, and WriteSystemName and WriteServiceInfos read SystemName
        /// through that property.
        /// </summary>
        protected WendyComCardBasicViewModel _basicModel;
        public WendyMonitorBasicViewModel BasicSetting
        {
            get { return _basicModel; }
        }

        protected IpSettingsViewModel _ipSettingsViewModel;
        public IpSettingsViewModel IpSettingsViewModel
        {
            get { return _ipSettingsViewModel; }
        }

        protected AutoDiscoveryViewModel _autoDiscoverSettingsViewModel;
        public AutoDiscoveryViewModel AutoDiscoverSettingsViewModel
        {
            get { return _autoDiscoverSettingsViewModel; }
        }

        protected ServiceSettingsViewModel _configSettingsViewModel;
        public ServiceSettingsViewModel ConfigSettingsViewModel
        {
            get { return _configSettingsViewModel; }
        }

        /// <summary>
        /// Null when IsSupportingMobileApp was false at construction, in which case
        /// CreateConfigGroups, WriteToContainer and ReadFromContainer skip it.
        /// </summary>
        protected ServiceSettingsViewModel _mobilAppSettingsViewModel;
        public ServiceSettingsViewModel MobilAppSettingsViewModel
        {
            get { return _mobilAppSettingsViewModel; }
        }
        #endregion

        /// <summary>
        /// Runs the factory methods in a fixed order: the basic model, then the IP, auto discovery
        /// and configuration service models, and last the optional mobile app model. The factories
        /// and IsSupportingMobileApp are virtual and are called here, so an override runs before
        /// the constructor body of any derived class and must not depend on state that such a body
        /// sets.
        /// </summary>
        public WendyComCardProfile()
        {
            _basicModel = CreateBasicViewModel(DefaultCardName);
            _ipSettingsViewModel = CreateIpSettingsViewModel();
            _autoDiscoverSettingsViewModel = CreateAutoDiscoveryViewModel();
            _configSettingsViewModel = CreateConfigSettingsViewModel();
            // With mobile app support on, each service model receives a one-element list that
            // holds the other. Without support, the configuration model's list stays as that model
            // created it.
            if (IsSupportingMobileApp)
            {
                _mobilAppSettingsViewModel = CreateMobileAppSettingsViewModel();

                _configSettingsViewModel.OtherServiceSettingsViewModels = new List<ServiceSettingsViewModel> { _mobilAppSettingsViewModel };
                _mobilAppSettingsViewModel.OtherServiceSettingsViewModels = new List<ServiceSettingsViewModel> { _configSettingsViewModel };
            }

        }
        /// <summary>
        /// Read both in the constructor and in HasChanges. An override must return the same value
        /// every time, because HasChanges reads the mobile app model whenever this is true, and
        /// that model exists only if this was true during construction.
        /// </summary>
        protected virtual bool IsSupportingMobileApp
        {
            get { return true; }
        }
        /// <summary>
        /// Builds the basic model with the given display name and a fixed description, points it
        /// back at this profile and subscribes HasChanges_PropertyChanged so its edits show up on
        /// the profile.
        /// </summary>
        protected virtual WendyComCardBasicViewModel CreateBasicViewModel(string displayName)
        {
            var newModel = new WendyComCardBasicViewModel(displayName, "ATG-System for A6500-CC")
            {
                Profile = this,
                DisplayRackName = true
            };
            newModel.PropertyChanged += HasChanges_PropertyChanged;
            return newModel;
        }

        /// <summary>
        /// Creates the IP model with its label key, the block address it reads and writes, and two
        /// default address strings, then subscribes the same change relay.
        /// </summary>
        protected virtual IpSettingsViewModel CreateIpSettingsViewModel()
        {
            var newModel = new IpSettingsViewModel("lblIpSetting",
                                                    new BlockAddress(11, 4),
                                                     "192.168.1.100",
                                                     "192.168.1.101");
            newModel.PropertyChanged += HasChanges_PropertyChanged;
            return newModel;
        }

        /// <summary>
        /// The constructor argument true is passed straight to the model, which then gets the same
        /// change subscription as the others.
        /// </summary>
        protected virtual AutoDiscoveryViewModel CreateAutoDiscoveryViewModel()
        {
            var newModel = new AutoDiscoveryViewModel(true);
            newModel.PropertyChanged += HasChanges_PropertyChanged;
            return newModel;
        }

        /// <summary>
        /// Defaults to port 4838 and GroupUiOrder 140, while the mobile app model uses 4839 and
        /// 150. WriteMetaDataToContainer copies this model's Port into both card info port entries.
        /// </summary>
        protected ServiceSettingsViewModel CreateConfigSettingsViewModel()
        {
            var newModel = new ServiceSettingsViewModel(true)
            {
                GroupUiOrder = 140,
                DisplayName = "lblConfigClientSetting",
                Port = 4838,
                Profile = this
            };

            newModel.PropertyChanged += HasChanges_PropertyChanged;
            return newModel;
        }

        /// <summary>
        /// Built like the configuration model but with its own label, port and group order. It is
        /// created only when IsSupportingMobileApp is true.
        /// </summary>
        protected ServiceSettingsViewModel CreateMobileAppSettingsViewModel()
        {
            var newModel = new ServiceSettingsViewModel(true)
            {
                GroupUiOrder = 150,
                DisplayName = "lblMobileClientSetting",
                Port = 4839,
                Profile = this
            };

            newModel.PropertyChanged += HasChanges_PropertyChanged;
            return newModel;
        }
        /// <summary>
        /// Forwards only HasChanges notifications from child models as the profile's own HasChanges
        /// and ignores other property names. Each factory subscribes this handler, so a change in
        /// any child is raised again on the profile, whose getter then combines the children's
        /// flags.
        /// </summary>
        protected void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                RaisePropertyChanged("HasChanges");
            }
        }
        /// <summary>
        /// Concatenates the groups of each model in a fixed order: basic, IP, auto discovery,
        /// configuration service, then mobile app if present. The list returned keeps that order.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var result = new List<ProfileConfigGroup>();

            result.AddRange(_basicModel.ConfigGroups);
            result.AddRange(_ipSettingsViewModel.ConfigGroups);
            result.AddRange(_autoDiscoverSettingsViewModel.ConfigGroups);

            result.AddRange(_configSettingsViewModel.ConfigGroups);
            if (_mobilAppSettingsViewModel != null)
            {
                result.AddRange(_mobilAppSettingsViewModel.ConfigGroups);
            }

            return result;
        }
        /// <summary>
        /// Does nothing unless config is an AbstractServiceConfig. Otherwise the view models store
        /// their values, WriteMetaDataToContainer stores profile identity and card info, and
        /// WriteStatusMetaDataToContainer adds status widgets and data fields. The loop then
        /// appends command entries before the status document is stored and the data UIDs are
        /// updated.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config)
        {
            var profileCfg = config as AbstractServiceConfig;
            if (profileCfg != null)
            {
                // The two service models each get their own NetworkServiceCfg block.
                // ReadFromContainer fetches the same two addresses, and the two methods must keep
                // using matching addresses for a value to round trip.
                NetworkServiceCfg cfgBlockConfig = profileCfg.ConfigContainer.GetBlock<NetworkServiceCfg>(11, 10);
                NetworkServiceCfg cfgBlockMobile = profileCfg.ConfigContainer.GetBlock<NetworkServiceCfg>(11, 11);
                
                // The basic, IP and auto discovery models write into the container as a whole,
                // while the service models write only into their own blocks.
                _basicModel.WriteToContainer(profileCfg.ConfigContainer);

                _ipSettingsViewModel.WriteToContainer(profileCfg.ConfigContainer);
                _autoDiscoverSettingsViewModel.WriteToContainer(profileCfg.ConfigContainer);
                _configSettingsViewModel.WriteToContainer(cfgBlockConfig);
                if (_mobilAppSettingsViewModel != null)
                {
                    _mobilAppSettingsViewModel.WriteToContainer(cfgBlockMobile);
                }
                
                // Each of these two helpers reads the status document, adds entries and stores it
                // back, so the document fetched below already holds their entries.
                WriteMetaDataToContainer(profileCfg);
                WriteStatusMetaDataToContainer(profileCfg.ConfigContainer);

                var statusBson = ProfileHelper.GetStatusMetaData(profileCfg.ConfigContainer);

                // Adds ten collection trigger commands with IDs starting at 815. For i = 0 this
                // gives ID 815, name CollectionTrigger1 and EVT 1; for i = 9, ID 824,
                // CollectionTrigger10 and EVT 10. Each pass also writes a software trigger whose
                // ID is 10 higher, so the two ranges, 815 to 824 and 825 to 834, do not overlap.
                for (int i = 0; i < 10; i++)
                {
                    ushort cmdID = 815;
                    var id = (ushort)(i + cmdID);

                    var cmdName = "CollectionTrigger" + (i + 1);
                    //Add command
                    statusBson.SetElement("Data.Command." + cmdName + ".CID", id);
                    statusBson.SetElement("Data.Command." + cmdName + ".CN", cmdName);
                    statusBson.SetElement("Data.Command." + cmdName + ".EVT", (byte)(i + 1));
                    WriteSoftwareTriggerData(statusBson, id, i);
                }
                // Stored only after all ten commands have been added. UpdateDataMetaDataUid comes
                // last, after every write in this method.
                ProfileHelper.SetStatusMetaData(profileCfg.ConfigContainer, statusBson);
                ProfileHelper.UpdateDataMetaDataUid(profileCfg.ConfigContainer);       
            }
        }
        /// <summary>
        /// Writes one software trigger command plus two data sources for its snapshot state and
        /// available pre-time. The arguments are shifted locally: CmdId by 10 and Id by 1. Called
        /// with 815 and 0, it writes under Data.Command.SoftwareTrigger.1 with CID 825, name
        /// SoftwareTrigger1, EVT 11 and the snapshot block at (4, 11). With Id 9 the block is (4,
        /// 20). CmdId is a ushort, so inputs above 65525 wrap around on the addition.
        /// </summary>
        public static void WriteSoftwareTriggerData(BsonDocument bson, ushort CmdId, int Id)
        {
            CmdId += 10;
            Id += 1;
            string cmdName = "SoftwareTrigger." + Id;
            var bsonPrefix = "Data.Command." + cmdName;
            var cmdDescription = "SoftwareTrigger" + Id;
            bson.SetElement(bsonPrefix + ".Command.CID", CmdId);
            bson.SetElement(bsonPrefix + ".Command.CN", cmdDescription);
            bson.SetElement(bsonPrefix + ".Command.EVT", (byte)(Id + 10));
            // The EVINVI flag is set only on software trigger commands, not on the collection
            // triggers written in WriteToContainer.
            bson.SetElement(bsonPrefix + ".Command.EVINVI", true);

            // Each trigger reads its own block, whose second address part is Id + 10, the same
            // value as its EVT.
            var bi = new BlockAddress(4, (byte)(Id + 10));

            // Both data sources read the same SnapshotInfo block, one its state and the other its
            // available pre-time.
            BlockDataSource stateBDS = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, SnapshotState>(bi, x => x._State);
            BlockDataSource availPreTimeBDS = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, uint>(bi, x => x._AvailablePreTime);
            bson.SetElement(bsonPrefix + ".State.DS", stateBDS);
            bson.SetElement(bsonPrefix + ".PreTime.DS", availPreTimeBDS);
        }

        /// <summary>
        /// Writes the profile name, the profile version and the assembly's informational version
        /// into the configuration BSON. It then writes card info, user info and the service widget
        /// into the status document and stores that document back at the end.
        /// </summary>
        protected virtual void WriteMetaDataToContainer(AbstractServiceConfig config)
        {
            var profileACCfg = config;
            var configContainer = profileACCfg.ConfigContainer;
            config.ConfigBson.SetElement("Profile.Name", this.ProfileName);
            config.ConfigBson.SetElement("Profile.Version", this.ProfileVersion);
            var asi = new MyAssemblyInfo();
            config.ConfigBson.SetElement("Profile.ConfigurationVersion", asi.InformationalVersion);

            var statusBson = ProfileHelper.GetStatusMetaData(configContainer);
            // The address entries take the IP model's values at write time. Both port entries,
            // beside the primary and the secondary address, take the configuration service model's
            // Port.
            statusBson.SetElement("GUI.CardInfo.IpAddress1.C", _ipSettingsViewModel.PrimaryIpAddr);
            statusBson.SetElement("GUI.CardInfo.IpPort1.C", _configSettingsViewModel.Port);
            statusBson.SetElement("GUI.CardInfo.IpAddress2.C", _ipSettingsViewModel.SecondaryIpAddr);
            statusBson.SetElement("GUI.CardInfo.IpPort2.C", _configSettingsViewModel.Port);

            WriteCardInfoMetaData(statusBson);

            CardInfoMetaData.WriteUserInfoToContainer(statusBson, config);

            WriteServiceData(statusBson, "GUI.Global.Service1", 50);

            ProfileHelper.SetStatusMetaData(configContainer, statusBson);
        }

        /// <summary>
        /// A hook for subclasses that need other card info entries; the base writes the shared card
        /// info fields.
        /// </summary>
        protected virtual void WriteCardInfoMetaData(BsonDocument bson)
        {
            CardInfoMetaData.WriteToContainer(bson);
        }

        /// <summary>
        /// A hook called once by WriteMetaDataToContainer. The base writes the service widget
        /// through ServiceDataWidget with path GUI.Global.Service1 and order 50.
        /// </summary>
        protected virtual void WriteServiceData(BsonDocument bson, string widgetPathPrefix, int orderId)
        {
            ServiceDataWidget.WriteServiceData(bson, "GUI.Global.Service1", 50);
        }

        /// <summary>
        /// Called from WriteStatusMetaDataToContainer. It writes card info under Data with the
        /// card's type string and the shared moduleTypes.Comcard value, and a subclass can override
        /// it to report another card.
        /// </summary>
        protected virtual void AddCardInfo(BsonDocument statusBson)
        {
            HardwareState.AddCardInfo(statusBson, "Data", "A6500-CC", moduleTypes.Comcard);
        }


        /// <summary>
        /// Adds software state fields under Data. The method is virtual, so a derived card can add
        /// or change these fields.
        /// </summary>
        protected virtual void AddSWStateFields(BsonDocument statusBson)
        {
            HardwareState.AddSWStateFields(statusBson, "Data");
        }

        /// <summary>
        /// Fills the status document in a fixed sequence and stores it back once. The sequence is
        /// services, interfaces, common info, hardware LEDs, card health, card info, system name,
        /// configuration version, Modbus structure version, software state and current time. Most
        /// steps are virtual hooks, so a subclass can change one section without touching the
        /// order.
        /// </summary>
        protected void WriteStatusMetaDataToContainer(AtgContainer configContainer)
        {
            var statusBson = ProfileHelper.GetStatusMetaData(configContainer);
            WriteServiceInfos(statusBson);
            WriteInterfaceInfos(statusBson);
            WriteCommonInfos(statusBson);
            WriteHardwareInfos(statusBson);
            WriteCardHealth(statusBson);
            AddCardInfo(statusBson);
            WriteSystemName(statusBson);
            WriteConfigurationVersion(statusBson);
            WriteModbusStructureVersion(statusBson);
            this.AddSWStateFields(statusBson);
            HardwareState.AddCurrentTime(statusBson, "Data");
            ProfileHelper.SetStatusMetaData(configContainer, statusBson);
        }
        /// <summary>
        /// Copies the basic model's system name at write time, so later edits reach the container
        /// only on the next WriteToContainer.
        /// </summary>
        private void WriteSystemName(BsonDocument bson) => bson.SetElement("Data.General.SystemName.C", BasicSetting.SystemName);

        /// <summary>
        /// Builds a FlagsExt widget with a single flag, numbered 1, that has three ordered states.
        /// States 1 and 2 read the status flags word from block (4, 1) through the temperature
        /// error and temperature warning constants and show Danger and Warning. State 3 has a
        /// constant true in place of a data source and shows Ok.
        /// </summary>
        protected virtual void WriteCardHealth(BsonDocument bson)
        {
            var bi = new BlockAddress(4, 1);

            var statusConst = new ComCardStatusConst();
            var flagsStateTemp_e = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, blk => blk._StatusFlags
                                                                        , 2, (uint)statusConst.TEMPERATURE_ERROR);
            var flagsStateTemp_w = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, blk => blk._StatusFlags
                                                                        , 2, (uint)statusConst.TEMPERATURE_WARN);

            var prefix = "GUI.Global.CardHealth";
            bson.SetElement(prefix + ".UIType.Name.C", "FlagsExt");
            bson.SetElement(prefix + ".UIType.Version.C", 1);
            bson.SetElement(prefix + ".UIPriority.C", 1);
            bson.SetElement(prefix + ".UIOrder.C", (int)GuiWidgetOrder.CardHealth);
            bson.SetElement(prefix + ".Name.TT", "lblCardHealth");
            bson.SetElement(prefix + UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("1") + ".TT",
                                                                                        "lblTemperature");
            bson.SetElement(prefix + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1) + ".DS",
                                                                                        flagsStateTemp_e);
            bson.SetElement(prefix + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 1) + ".C",
                                                                                        "Danger");

            bson.SetElement(prefix + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 2) + ".DS",
                                                                                        flagsStateTemp_w);
            bson.SetElement(prefix + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 2) + ".C",
                                                                                        "Warning");

            bson.SetElement(prefix + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 3) + ".C",
                                                                                         true);
            bson.SetElement(prefix + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 3) + ".C",
                                                                                        "Ok");
        }

        /// <summary>
        /// Binds LED 1 and LED 2 to the same status flags word at block (4, 1), each selected by
        /// its own constant from ComCardStatusConst.
        /// </summary>
        protected virtual void WriteHardwareInfos(BsonDocument bson)
        {
            var bi = new BlockAddress(4, 1);

            var statusConst = new ComCardStatusConst();

            var okLedDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, blk => blk._StatusFlags
                                                                                                      , 2, (uint)statusConst.OKLED);

            var busActivDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, blk => blk._StatusFlags
                                                                                                      , 2, (uint)statusConst._RS485SBUSACTIVE);

            bson.SetElement("GUI.Leds.1.DS", okLedDS);
            bson.SetElement("GUI.Leds.2.DS", busActivDS);
        }

        /// <summary>
        /// Writes the channel 4 Fields widget with seven numbered fields, all read from block (4,
        /// 1). Fields 1 to 3 are values: CPU load and memory usage as floats with DP 1 and a
        /// percent unit, and maximum cycle time as a ushort with DP 0 in milliseconds. Fields 4 to
        /// 7 are two-state indicators on the status flags word. State 1 uses a flag constant and is
        /// colored Blue; state 2 is a constant true colored Gray.
        /// </summary>
        protected virtual void WriteCommonInfos(BsonDocument bson)
        {
            var commonInfoPath = "GUI.Channels.4.Widgets.CommonInfo";
            bson.SetElement(commonInfoPath + ".UIType.Name.C", "Fields");
            bson.SetElement(commonInfoPath + ".UIType.Version.C", 1);
            bson.SetElement(commonInfoPath + ".UIPriority.C", 2);
            bson.SetElement(commonInfoPath + ".UIOrder.C", (int)GuiWidgetOrder.COMCARD_COMMON_INFO);
            bson.SetElement(commonInfoPath + ".Name.TT", "lblCommonInfo");
            var widget = "";
            var statusConst = new ComCardStatusConst();

            var bi = new BlockAddress(4, 1);
            var comCpuLoadDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, float>(bi, s => s._CPULoad);
            widget = "1";
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT", "lblCpuLoad");
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DS", comCpuLoadDS);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DP", 1);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(widget) + ".C", "unit_percent");
            widget = "2";
            // The same variable is reused for the memory usage source, and field 2 gets this new
            // value.
            comCpuLoadDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, float>(bi, s => s._MemoryUsage);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT", "lblMemoryUsage");
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DS", comCpuLoadDS);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DP", 1);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(widget) + ".C", "unit_percent");

            widget = "3";
            var MaxCycleTimeHW = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, s => s._MaxCycleTime);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT", "lblMaxCycleTime");
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DS", MaxCycleTimeHW);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DP", 0);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(widget) + ".C", "unit_millisecond");

            widget = "4";
            var flagsStateUsb = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, s => s._StatusFlags
                                                                                                      , 2, (uint)statusConst._USB_CONNECTED);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT", "lblUsb");
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 1) + ".DS",
                                                                                        flagsStateUsb);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 1) + ".C",
                                                                                        "Blue");

            // The same two-state pattern repeats for fields 5, 6 and 7; only the flag constant and
            // the label change.
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 2) + ".C", true);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 2) + ".C", "Gray");

            widget = "5";
            var flagsStateEth = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, s => s._StatusFlags
                                                                         , 2, (uint)statusConst._ETHERNET_CONNECTED);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT", "lblEthernet");
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 1) + ".DS",
                                                                                        flagsStateEth);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 1) + ".C",
                                                                                        "Blue");

            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 2) + ".C", true);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 2) + ".C", "Gray");

            // Field 6 uses the same flag constant as LED 2 in WriteHardwareInfos.
            widget = "6";
            var flagsStateRs485 = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, s => s._StatusFlags
                                                                        , 2, (uint)statusConst._RS485SBUSACTIVE);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT", "lblRS485");
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 1) + ".DS",
                                                                                        flagsStateRs485);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 1) + ".C",
                                                                                        "Blue");

            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 2) + ".C", true);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 2) + ".C", "Gray");

            widget = "7";
            var flagsState = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(bi, s => s._StatusFlags
                                                                                                      , 2, (uint)statusConst.REDUNDANCY);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT", "lblRedundancy");
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 1) + ".DS",
                                                                                        flagsState);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 1) + ".C",
                                                                                        "Blue");

            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 2) + ".C", true);
            bson.SetElement(commonInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 2) + ".C", "Gray");
        }
        /// <summary>
        /// Writes state widgets for three channels. Channel 1 holds OPC UA, Modbus TCP and Modbus
        /// RTU; channel 2 holds machine studio, mobile app and the ADHSrv service; channel 3 holds
        /// the ActiveCC, discovery, password and license widgets. Each service reads a sub-struct
        /// of the block (4, 1) status: its connection count directly, and its flags word twice,
        /// once through Service_Active and once through Service_Connected.
        /// </summary>
        protected virtual void WriteServiceInfos(BsonDocument bson)
        {
            var statePath1 = "GUI.Channels.1.Widgets";
            var statePath2 = "GUI.Channels.2.Widgets";
            var statePath3 = "GUI.Channels.3.Widgets";
            var servicePath = "";
            var serviceConst = new ServiceInfoConst();
            var statusConst = new ComCardStatusConst();

            // Channel 1 is the only channel named in this method.
            bson.SetElement("GUI.Channels.1.Name.TT", "lblStates");

            servicePath = statePath1 + ".OpcUASrv";
            var opcuaConnectCountDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._OpcUAServiceInfo._ConnectionCount);
            var opcuaActiveDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._OpcUAServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Active);
            var opcuaConnectedDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._OpcUAServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Connected);
            WriteServiceInfo(bson, servicePath, "lblOPCUAService", GuiWidgetOrder.COMCARD_OPC_UA,
                                                        opcuaConnectCountDS, opcuaActiveDS, opcuaConnectedDS);

            servicePath = statePath1 + ".ModbusTCPSrv";
            var mbTCPConnectCountDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._ModbusTCPServiceInfo._ConnectionCount);
            var mbTCPActiveDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._ModbusTCPServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Active);
            var mbTCPConnectedDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._ModbusTCPServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Connected);

            WriteServiceInfo(bson, servicePath, "lblModbusTCPService", GuiWidgetOrder.COMCARD_MODBUS_TCP,
                                                mbTCPConnectCountDS, mbTCPActiveDS, mbTCPConnectedDS);

            servicePath = statePath1 + ".ModbusRTUSrv";
            var mbRTUConnectCountDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._ModbusRTUServiceInfo._ConnectionCount);
            var mbRTUActiveDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._ModbusRTUServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Active);
            var mbRTUConnectedDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._ModbusRTUServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Connected);

            WriteServiceInfo(bson, servicePath, "lblModbusRTUService", GuiWidgetOrder.COMCARD_MODBUS_RTU,
                                                mbRTUConnectCountDS, mbRTUActiveDS, mbRTUConnectedDS);

            servicePath = statePath2 + ".MachineStudioSrv";
            var msConnectCountDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._MaschineStudioServiceInfo._ConnectionCount);
            var msActiveDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._MaschineStudioServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Active);
            var msConnectedDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._MaschineStudioServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Connected);

            WriteServiceInfo(bson, servicePath, "lblMachineStudioService", GuiWidgetOrder.COMCARD_MACHINE_STUDIO,
                                                msConnectCountDS, msActiveDS, msConnectedDS);

            servicePath = statePath2 + ".MobileAppSrv";
            var appConnectCountDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._MobileAppServiceInfo._ConnectionCount);
            var appActiveDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._MobileAppServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Active);
            var appConnectedDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._MobileAppServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Connected);

            WriteServiceInfo(bson, servicePath, "lblMobileAppService", GuiWidgetOrder.COMCARD_MOBILE_APP,
                                                appConnectCountDS, appActiveDS, appConnectedDS);

            servicePath = statePath2 + ".ADHSrv";
            var adhConnectCountDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._WendyServiceInfo._ConnectionCount);
            var adhActiveDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._WendyServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Active);
            var adhConnectedDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), blk => blk._WendyServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Connected);

            WriteServiceInfo(bson, servicePath, "lblAtgService", GuiWidgetOrder.COMCARD_MOBILE_APP,
                                                adhConnectCountDS, adhActiveDS, adhConnectedDS);

            // ActiveCC does not go through WriteServiceInfo. Its two fields are set inline, and
            // then SetUiWidget writes the widget header with the arguments 1, the redundancy order
            // and the lblRedundancy name.
            servicePath = statePath3 + ".ActiveCC";
            var redundancyFlagsDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), s => s._StatusFlags
                                                                                                                                    , 2, (uint)statusConst._REDUNDANCY);
            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblEnabled");
            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("1", 1) + ".DS",
                                                                                        redundancyFlagsDS);
            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("1", 1) + ".C",
                                                                                        "Blue");

            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("1", 2) + ".C", true);
            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("1", 2) + ".C", "Gray");

            UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, servicePath, 1, GuiWidgetOrder.COMCARDPRO_REDUNDANCY, "lblRedundancy");

            var rs485FlagsDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), s => s._StatusFlags
                                                                                                                                    , 2, (uint)statusConst._RS485SBUSACTIVE);

            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblActiveCard");
            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("2", 1) + ".DS",
                                                                                        rs485FlagsDS);
            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("2", 1) + ".C",
                                                                                        "Blue");

            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("2", 2) + ".C", true);
            bson.SetElement(servicePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("2", 2) + ".C", "Gray");

            // Discovery, password and license pass only an active source, so WriteServiceInfo
            // writes just their field 1 (lblEnabled) and no connected or count fields. The
            // variable named discConnCountDS holds the discovery Service_Active flag.
            servicePath = statePath3 + ".DiscoverySrv";
            var discConnCountDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), s => s._DiscoveryServiceInfo._Service_Flags
                                                                                                                                    , 2, (uint)serviceConst.Service_Active);
            WriteServiceInfo(bson, servicePath, "lblAutoDiscovery", GuiWidgetOrder.COMCARD_AUTO_DISCOVERY,
                                                                                    null, discConnCountDS, null);

            servicePath = statePath3 + ".PasswordSrv";
            var passwordActiv = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1), s => s._StatusFlags
                                                                                                                                    , 2, (uint)statusConst._PASSWORD_ENABLED);
            WriteServiceInfo(bson, servicePath, "lblPasswordProtection", GuiWidgetOrder.COMCARD_PASSWORD_PROTECTION,
                                                                                    null, passwordActiv, null);

            servicePath = statePath3 + ".LicenseSrv";
            // The license state comes from a separate block, (4, 3). It reads the byte _IsValid
            // with the arguments 1 and 0xff, not the 2 and flag constant used for the ushort
            // fields.
            var licenseActivDS = BlockDataSourceHelper.CreateBlockDataSource<LicenseStatusBlock, byte>(new BlockAddress(4, 3), s => s._IsValid
                                                                                                                                    , 1, 0xff);
            WriteServiceInfo(bson, servicePath, "lblLicenseAvailable", GuiWidgetOrder.COMCARDPRO_LICENSE,
                                                                                    null, licenseActivDS, null);

            // The password source is stored a second time outside the GUI tree, under Helper,
            // together with the current system name.
            bson.SetElement("Helper.ConfigurationInterface.PasswordProtected.DS", passwordActiv);
            bson.SetElement("Helper.SystemName.C", BasicSetting.SystemName);
        }

        /// <summary>
        /// Writes the header entries (Fields type, version 1, tabPriority, order and name), then up
        /// to three fields whose numbers are fixed by role: 1 for active, 2 for connected and 3 for
        /// connection count. A null source skips its field without renumbering the others. A call
        /// with only activeBDS therefore yields field 1 alone, and a call without activeBDS starts
        /// at field 2.
        /// </summary>
        protected static void WriteServiceInfo(BsonDocument bson, string serviceDataPath,
                                            string name, GuiWidgetOrder widgetOrder,
                                            BlockDataSource connectionCntBDS, BlockDataSource activeBDS,
                                            BlockDataSource connectedBDS, int tabPriority = 1)
        {
            bson.SetElement(serviceDataPath + ".UIType.Name.C", "Fields");
            bson.SetElement(serviceDataPath + ".UIType.Version.C", 1);
            bson.SetElement(serviceDataPath + ".UIPriority.C", tabPriority);
            bson.SetElement(serviceDataPath + ".UIOrder.C", (int)widgetOrder);
            bson.SetElement(serviceDataPath + ".Name.TT", name);
            string widget;
            if (activeBDS != null)
            {
                widget = "1";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT",
                                                                                            "lblEnabled");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 1) + ".DS",
                                                                                            activeBDS);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 1) + ".C",
                                                                                            "Blue");

                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 2) + ".C",
                                                                                            true);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 2) + ".C",
                                                                                            "Gray");
            }
            if (connectedBDS != null)
            {
                widget = "2";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT",
                                                                                            "lblConnected");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 1) + ".DS",
                                                                                            connectedBDS);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 1) + ".C",
                                                                                            "Blue");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widget, 2) + ".C",
                                                                                            true);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widget, 2) + ".C",
                                                                                            "Gray");
            }
            // The connection count is a plain value field with no DP or unit entry, unlike the
            // interface counters.
            if (connectionCntBDS != null)
            {
                widget = "3";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT",
                                                                                            "lblConnectedClients");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DS",
                                                                                            connectionCntBDS);
            }
        }

        /// <summary>
        /// Writes four interface widgets into channel 4: RS485, Ethernet, Modbus RTU and USB. Each
        /// has received, sent and error counters read as uint from the matching sub-struct of block
        /// (4, 1).
        /// </summary>
        protected virtual void WriteInterfaceInfos(BsonDocument bson)
        {
            var commonInfoPath = "GUI.Channels.4.Widgets";
            var interfacePath = "";

            interfacePath = commonInfoPath + ".RS485Interface";
            var rs485BytesRxDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._RS485InterfaceInfo._BytesReceived);
            var rs485BytesTxDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._RS485InterfaceInfo._BytesSend);
            var rs485ErrorsDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._RS485InterfaceInfo._Errors);

            WriteInterfaceInfo(bson, interfacePath, "lblRS485Interface", GuiWidgetOrder.COMCARD_RS485_INTERF,
                                                    rs485BytesRxDS, rs485BytesTxDS, rs485ErrorsDS);

            interfacePath = commonInfoPath + ".EthernetInterface";
            var ethBytesRxDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._EthernetInterfaceInfo._BytesReceived);
            var ethBytesTxDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._EthernetInterfaceInfo._BytesSend);
            var ethErrorsDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._EthernetInterfaceInfo._Errors);

            WriteInterfaceInfo(bson, interfacePath, "lblEthernetInterface", GuiWidgetOrder.COMCARD_ETHERNET_INTERF,
                                                    ethBytesRxDS, ethBytesTxDS, ethErrorsDS);

            interfacePath = commonInfoPath + ".ModbusRTUInterface";
            var comBytesRxDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._ModbusRTUInterfaceInfo._BytesReceived);
            var comBytesTxDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._ModbusRTUInterfaceInfo._BytesSend);
            var comErrorsDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._ModbusRTUInterfaceInfo._Errors);

            WriteInterfaceInfo(bson, interfacePath, "lblModbusRTUInterface", GuiWidgetOrder.COMCARD_MODBUS_RTU_INTERF,
                                                    comBytesRxDS, comBytesTxDS, comErrorsDS);

            interfacePath = commonInfoPath + ".USBInterface";
            var usbBytesRxDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._USBInterfaceInfo._BytesReceived);
            var usbBytesTxDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._USBInterfaceInfo._BytesSend);
            var usbErrorsDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, uint>(new BlockAddress(4, 1), s => s._USBInterfaceInfo._Errors);

            WriteInterfaceInfo(bson, interfacePath, "lblUSBInterface", GuiWidgetOrder.COMCARD_USB_INTERF,
                                                    usbBytesRxDS, usbBytesTxDS, usbErrorsDS);
        }

        /// <summary>
        /// Unlike WriteServiceInfo, it writes all three fields without null checks and uses
        /// UIPriority 2. Fields 1 and 2 carry a bytes-per-second unit and field 3 a per-second
        /// unit, each with DP 0.
        /// </summary>
        protected static void WriteInterfaceInfo(BsonDocument bson, string interfaceDataPath,
                                            string name, GuiWidgetOrder widgetOrder,
                                            BlockDataSource bytesRxBDS, BlockDataSource bytesTxBDS,
                                            BlockDataSource errorsPerSecBDS)
        {
            bson.SetElement(interfaceDataPath + ".UIType.Name.C", "Fields");
            bson.SetElement(interfaceDataPath + ".UIType.Version.C", 1);
            bson.SetElement(interfaceDataPath + ".UIPriority.C", 2);
            bson.SetElement(interfaceDataPath + ".UIOrder.C", (int)widgetOrder);
            bson.SetElement(interfaceDataPath + ".Name.TT", name);
            string widget;
            widget = "1";
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT",
                                                                                        "lblReceived");
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DS",
                                                                                        bytesRxBDS);
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DP",
                                                                                        0);
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(widget) + ".C",
                                                                                        "unit_bytes_per_second");
            widget = "2";
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT",
                                                                                        "lblSent");
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DS",
                                                                                        bytesTxBDS);
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DP",
                                                                                        0);
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(widget) + ".C",
                                                                                        "unit_bytes_per_second");

            widget = "3";
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widget) + ".TT",
                                                                                        "lblError");
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DS",
                                                                                        errorsPerSecBDS);
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(widget) + ".DP",
                                                                                        0);
            bson.SetElement(interfaceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(widget) + ".C",
                                                                                        "unit_per_second");
        }

        /// <summary>
        /// Loads only the settings and checks the metadata. The same two NetworkServiceCfg
        /// addresses as in WriteToContainer feed the two service models, and input that is not an
        /// AbstractServiceConfig is ignored. The basic model receives the whole config here, while
        /// on write it receives only the container.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            var profileCfg = config as AbstractServiceConfig;
            if (profileCfg != null)
            {
                NetworkServiceCfg cfgBlockConfig = profileCfg.ConfigContainer.GetBlock<NetworkServiceCfg>(11, 10);
                NetworkServiceCfg cfgBlockMobile = profileCfg.ConfigContainer.GetBlock<NetworkServiceCfg>(11, 11);

                _basicModel.ReadFromContainer(profileCfg);
                _ipSettingsViewModel.ReadFromContainer(profileCfg.ConfigContainer);
                _autoDiscoverSettingsViewModel.ReadFromContainer(profileCfg.ConfigContainer);
                _configSettingsViewModel.ReadFromContainer(cfgBlockConfig);
                if (_mobilAppSettingsViewModel != null)
                {
                    _mobilAppSettingsViewModel.ReadFromContainer(cfgBlockMobile);
                }

                // The metadata is checked last, so the view models are already loaded when a name
                // or version mismatch throws.
                ReadMetaDataFromContainer(profileCfg);
            }
        }

        /// <summary>
        /// Compares the stored profile name and version with the constants, name first. A missing
        /// entry falls back to the string error, which equals neither constant, so it throws as
        /// well. For example, a container without Profile.Version reads error, which differs from
        /// 0.0, and raises ProfileConstandException naming Profile.Version.
        /// </summary>
        protected virtual void ReadMetaDataFromContainer(AbstractServiceConfig config)
        {
            if (config.ConfigBson.GetElementValueOrFallback("Profile.Name", "error") != PROFILE_NAME)
            {
                throw new ProfileConstandException("Profile.Name");
            }

            if (config.ConfigBson.GetElementValueOrFallback("Profile.Version", "error") != PROFILE_VERSION)
            {
                throw new ProfileConstandException("Profile.Version");
            }
        }

        /// <summary>
        /// Produces the config type that WriteToContainer and ReadFromContainer accept, keyed by
        /// the device's service name.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            return new AbstractServiceConfig(WendyComCardDevice.ServiceName);
        }

        /// <summary>
        /// True when any child model reports changes. The mobile app term is evaluated only when
        /// IsSupportingMobileApp is true, and the short-circuit keeps the null model from being
        /// read when support is off.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                return _ipSettingsViewModel.HasChanges
                || _configSettingsViewModel.HasChanges
                || _autoDiscoverSettingsViewModel.HasChanges
                || _basicModel.HasChanges
                || (IsSupportingMobileApp && _mobilAppSettingsViewModel.HasChanges);
            }
        }
        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            get { return PROFILE_VERSION; }
        }

        /// <summary>
        /// Searches depth first for the element with the given uid and returns its dotted path from
        /// ele, or null if none matches. A matching element stops the search before its children
        /// are visited. Numeric values are formatted with up to three decimals; for example, node
        /// Root with a child Temp that has this uid and value 21.45678 gives Root.Temp = 21.457.
        /// </summary>
        private string Traverse(AbstractStatusElement ele, ushort uid)
        {
            if (ele.Uid == uid)
            {
                var rse = ele as NumericStatusValueElement;
                if (rse != null)
                {
                    return ele.Name + " = " + String.Format("{0:0.###}", rse.Value);
                }
                var ste = ele as TextStatusValueElement;
                if (ste != null)
                {
                    return ele.Name + " = " + ste.Value;
                }

                var bse = ele as BoolStatusValueElement;
                if (bse != null)
                {
                    return ele.Name + " = " + bse.Value;
                }
                return ele.Name;
            }

            var statusnode = ele as StatusNodeElement;
            if (statusnode != null)
            {
                // Children are searched in order and the first match wins, so a duplicate uid
                // later in the tree is never reported.
                foreach (var child in statusnode.Childern)
                {
                    string path = Traverse(child, uid);
                    if (path != null)
                    {
                        return ele.Name + "." + path;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Marks a change by stamping the basic model's LastChange with the current display time.
        /// </summary>
        public override void SetHasChanges()
        {
            _basicModel.LastChange = DateAndTimeFormater.CurrentDisplayDateTime();
        }

        /// <summary>
        /// Looks up the report profile name in the shared resource dictionary; the as cast yields
        /// null when the entry is not a string.
        /// </summary>
        protected override string GetReportProfileNames()
        {
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblComCardProfile"] as string;
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }
        /// <summary>
        /// Written on every save through WriteStatusMetaDataToContainer; overriding it lets a card
        /// report other structure versions.
        /// </summary>
        protected virtual void WriteModbusStructureVersion(BsonDocument bson)
        {
            bson.SetElement("Data.Info.ModbusStructureVersion.C", MODBUS_GROUPING_STRUCTURE_VERSION);
            bson.SetElement("Data.Info.ModbusStructVersMajor.C", MODBUS_STRUCTURE_VERSION_MAJOR);
            bson.SetElement("Data.Info.ModbusStructVersMinor.C", MODBUS_STRUCTURE_VERSION_MINOR);
        }
    }
}
