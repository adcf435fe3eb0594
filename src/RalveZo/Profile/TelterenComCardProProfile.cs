/*
 * Defines the configuration profile for a communication card with two LAN ports, and the data it
 * writes to describe the card. It creates the basic, LAN1, LAN2 and auto-discovery view models,
 * subscribes to their change notifications, and merges their config groups and change flags into
 * the profile. Read and write calls pass LAN2 state to the device config container before handing
 * over to the base class. On export it stores a DEFLATE-compressed table of log event definitions
 * in an AtgContainer block. It fills BSON documents with widget metadata whose data sources point
 * at fields of the Lan1Status, Lan2Status and LicenseStatus blocks. Loading checks the stored
 * profile name and version against this class's constants and throws on a mismatch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Media3D;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using GarnoTor;
using RalveZo.Profile.Groups;
using RalveZo.Profile.OPCData;
using RalveZo.Profile.WidgetData;
using BsonParser;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Properties;
using ValdeVia.Profile;
using GenericUIModule.WidgetDescription;
using log4net;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.i18n;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using IxveRa.Profile;
using WendyProfileModule;
using static GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths;

namespace RalveZo.Profile
{
    /// <summary>
    /// Extends DixonComCardProfile with a second LAN settings view model and this card's widget,
    /// event and version data. The members _basicModel, _ipSettingsViewModel,
    /// _autoDiscoverSettingsViewModel, _configSettingsViewModel, BasicSetting and
    /// HasChanges_PropertyChanged are inherited, not declared here.
    /// </summary>
    public class TelterenComCardProProfile : DixonComCardProfile
    {
        /// <summary>
        /// Written as Data.Info.Modbus.StructureVersion by WriteModbusStructureVersion; the major
        /// and minor pair below goes to StructVersMajor and StructVersMinor. These three constants
        /// are the only source of the written structure version.
        /// </summary>
        private const uint MODBUS_GROUPING_STRUCTURE_VERSION = 1;
        /// <summary>
        /// Evaluated on every read, so each access builds a new TelterenComCardDeviceType just to
        /// take its DisplayName.
        /// </summary>
        protected override string DefaultCardName => new TelterenComCardDeviceType().DisplayName;
        private const uint MODBUS_STRUCTURE_VERSION_MAJOR = 2;
        private const uint MODBUS_STRUCTURE_VERSION_MINOR = 5;
        /// <summary>
        /// Public constants are copied into referencing assemblies at compile time, so changing the
        /// name or version also means rebuilding those callers. ReadMetaDataFromContainer rejects
        /// stored configs whose Profile.Name or Profile.Version differ from these values.
        /// </summary>
        public const string TELTEREN_PROFILE_NAME = "TelterenComCardProProfile";
        public const string TELTEREN_PROFILE_VERSION = "0.0";
        /// <summary>
        /// Passed as the second constructor argument of the basic view model in
        /// CreateBasicViewModel.
        /// </summary>
        public const string DEFAULT_NAME_FOR_COMCARDPRO_SYSTEMS = "ATG-System for A6500-CP";

        /// <summary>
        /// Nothing here hands this view model to the base class. LAN2 is included only where this
        /// class adds it explicitly: HasChanges, CreateConfigGroups, ReadFromContainer and
        /// WriteToContainer.
        /// </summary>
        protected TelterenIpSettingsViewModel _ipSettingsViewModelLan2;
        public TelterenIpSettingsViewModel IpSettingsViewModelLan2 => _ipSettingsViewModelLan2;

        public TelterenComCardProProfile()
            : base()
        {
            // Runs after the base constructor, so the field is still null during base
            // construction. Anything invoked from there cannot see LAN2 yet.
            _ipSettingsViewModelLan2 = CreateIpSettingsViewModelLan2();
        }

        /// <summary>
        /// Builds the basic view model with the given display name, the default system name
        /// constant and DisplayRackName enabled, and links it back to this profile.
        /// </summary>
        protected override WendyComCardBasicViewModel CreateBasicViewModel(string displayName)
        {
            var viewModel = new DixonComCardBasicViewModel(displayName, DEFAULT_NAME_FOR_COMCARDPRO_SYSTEMS)
            {
                Profile = this,
                DisplayRackName = true
            };
            // This direct += subscription forwards every property change of the basic model. The
            // IP and auto-discovery view models are instead subscribed through
            // PropertyChangedEventManager for HasChanges only.
            viewModel.PropertyChanged += HasChanges_PropertyChanged;
            return viewModel;
        }

        /// <summary>
        /// Overrides the base flag with a constant false for this card.
        /// </summary>
        protected override bool IsSupportingMobileApp => false;
        protected override IpSettingsViewModel CreateIpSettingsViewModel()
        {
            // LAN1 settings take index 1, the lblLan1 key twice, the IpConfigLan1 block address,
            // true, two default address strings and a group callback. The LAN2 variant passes
            // false and no callback in those places.
            var viewModel = new TelterenIpSettingsViewModel(1, "lblLan1", "lblLan1", TelterenComCardAddress.IpConfigLan1, true, "192.168.1.100", "192.168.1.101", () =>
            {
                // The callback reads _autoDiscoverSettingsViewModel and _configSettingsViewModel
                // when it is invoked, not when it is created. Those fields therefore only need to
                // be set before the view model calls it. Each call returns a new list with the
                // auto-discovery groups first, then the config groups.
                var groups = new List<ProfileConfigGroup>();
                groups.AddRange(_autoDiscoverSettingsViewModel.ConfigGroups);
                groups.AddRange(_configSettingsViewModel.ConfigGroups);
                return groups;
            }, this);
            // PropertyChangedEventManager is the WPF weak event manager, so the view model holds
            // no strong reference to this profile through the handler. The subscription is
            // filtered to the HasChanges property name.
            PropertyChangedEventManager.AddHandler(viewModel, HasChanges_PropertyChanged, "HasChanges");

            return viewModel;
        }

        protected TelterenIpSettingsViewModel CreateIpSettingsViewModelLan2()
        {
            // Same shape as LAN1 but with index 2, the ttEnableLan2 key, the IpConfigLan2 address,
            // false, a different pair of default address strings and a null group callback.
            var viewModel = new TelterenIpSettingsViewModel(2, "lblLan2", "ttEnableLan2", TelterenComCardAddress.IpConfigLan2, false, "192.168.1.102", "192.168.1.103", null, this);
            PropertyChangedEventManager.AddHandler(viewModel, HasChanges_PropertyChanged, "HasChanges");
            return viewModel;
        }

        protected override AutoDiscoveryViewModel CreateAutoDiscoveryViewModel()
        {
            // Constructed with false, and given the same filtered HasChanges handler as the IP
            // view models.
            var viewModel = new AutoDiscoveryViewModel(false);
            PropertyChangedEventManager.AddHandler(viewModel, HasChanges_PropertyChanged, "HasChanges");
            return viewModel;
        }

        public override bool HasChanges
        {
            // True if either side reports changes. For example, editing only a LAN2 field makes
            // this true even when base.HasChanges is false.
            get { return base.HasChanges || _ipSettingsViewModelLan2.HasChanges; }
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // Groups are ordered basic, LAN1, LAN2 and collected into a new list on each call.
            // Auto-discovery and config groups are not added here; they are reachable only through
            // the LAN1 callback.
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();

            configGroups.AddRange(_basicModel.ConfigGroups);
            configGroups.AddRange(_ipSettingsViewModel.ConfigGroups);
            configGroups.AddRange(_ipSettingsViewModelLan2.ConfigGroups);

            return configGroups;
        }

        public override void ReadFromContainer(IDeviceConfig config)
        {
            // LAN2 is read only from AbstractServiceConfig instances, before the base reads its
            // own part. For any other IDeviceConfig, LAN2 keeps its current values and only the
            // base read runs.
            if (config is AbstractServiceConfig abstractConfig)
            {
                _ipSettingsViewModelLan2.ReadFromContainer(abstractConfig.ConfigContainer);
            }
            base.ReadFromContainer(config);
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            // Mirrors ReadFromContainer: LAN2 is written into the ConfigContainer first, then the
            // base writes its own part.
            if (config is AbstractServiceConfig abstractConfig)
            {
                _ipSettingsViewModelLan2.WriteToContainer(abstractConfig.ConfigContainer);
            }
            base.WriteToContainer(config);
        }

        /// <summary>
        /// Serialises every definition from LogEventDefs.GetEventDefs into one byte table,
        /// compresses it and copies it into the EventMessages block with its version and both
        /// lengths.
        /// </summary>
        protected override void WriteEventDefinitions(AtgContainer container)
        {
            // Event bytes are produced against the dictionary returned for the shared global
            // translation key.
            var resourceDictionary = i18nManager.GetDefaultResourceDictionary(TranslationConstant.SharedDictionarieGlobalKey);
            var eventDefs = LogEventDefs.GetEventDefs();
            var allEventIdsAndBytes = new List<byte>();

            foreach (var item in eventDefs)
            {
                // BitConverter uses host byte order (little-endian on x86 and x64), and its length
                // follows the type of Id. Each record is the id bytes directly followed by that
                // event's bytes, with no separator or length prefix added here.
                var idBytes = BitConverter.GetBytes(item.Id);
                allEventIdsAndBytes.AddRange(idBytes);
                allEventIdsAndBytes.AddRange(item.GetEventBytes(resourceDictionary));
            }

            var notZippedBytes = allEventIdsAndBytes.ToArray();

            // Compressed as a raw DEFLATE stream without any zip or gzip header; both the
            // compressed and uncompressed lengths are stored in the block below.
            var zippedBytes = GetZippedBytes(notZippedBytes);
            var block = container.GetBlock<EventMessages12k>(TelterenComCardAddress.EventMessages);

            // Worked case: 5000 compressed bytes against a 4096-byte Data array logs an error and
            // returns. Data_Version, both lengths and Data stay exactly as they were; nothing is
            // truncated or thrown.
            if (zippedBytes.Length > block.Data.Length)
            {
                Log.ErrorFormat("Error while creating event definitions for A6500-CP card. Tried to send {0} bytes, but block can only handle {1} bytes", zippedBytes.Length, block.Data.Length);
                return;
            }

            // Reached only when the data fits. Bytes of Data beyond Lengthzipped are not cleared
            // here, so any earlier content there stays in place.
            block.Data_Version = 1;
            block.Lengthzipped = (uint)zippedBytes.Length;
            block.Lengthunzipped = (uint)notZippedBytes.Length;
            Array.Copy(zippedBytes, 0, block.Data, 0, zippedBytes.Length);
        }

        private static byte[] GetZippedBytes(byte[] notZippedBytes)
        {
            var outputStream = new MemoryStream();

            // leaveOpen is true so closing the deflate stream does not close outputStream. Close
            // must come before ToArray because the final compressed block is written only when the
            // DeflateStream is closed, and Flush alone does not finish the stream.
            var zipStream = new DeflateStream(outputStream, CompressionMode.Compress, true);
            zipStream.Write(notZippedBytes, 0, notZippedBytes.Length);

            zipStream.Flush();
            zipStream.Close();

            return outputStream.ToArray();
        }

        /// <summary>
        /// Builds one FlagsExt widget at GUI.Global.CardHealth with two flags, temperature and
        /// supply voltage. Every state source reads _StatusFlags of the Lan1Status block with one
        /// ComCardProStatusConst value.
        /// </summary>
        protected override void WriteCardHealth(BsonDocument bson)
        {
            var healthStatusConst = new ComCardProStatusConst();
            var errorDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, healthStatusConst.TEMPERATURE_ERROR);
            var warningDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, healthStatusConst.TEMPERATURE_WARN);
            var supplyVoltageErrorDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, healthStatusConst.SUPPLY_VOLTAGE_ERROR);

            var widgetPath = "GUI.Global.CardHealth";

            // Throughout this class, .C entries take literal values, .DS entries take data source
            // objects and .TT entries take label keys.
            bson.SetElement(widgetPath + ".UIType.Name.C", "FlagsExt");
            //Don't use bob constant ATG_COLOR_FLAGS_EXT, because it's an obsolete constant and version could be one.
            bson.SetElement(widgetPath + ".UIType.Version.C", 1);

            bson.SetElement(widgetPath + ".UIPriority.C", 1);
            bson.SetElement(widgetPath + ".UIOrder.C", (int)GuiWidgetOrder.CardHealth);

            bson.SetElement(widgetPath + ".Name.TT", "lblCardHealth");
            // Flag 1 has three states: the error source paired with Danger, the warning source
            // with Warning, and a constant-true condition with Ok. Flag 2 has only its error state
            // and the constant-true Ok state.
            string flagIndex = "1";
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_NAME(flagIndex) + ".TT", "lblTemperature");
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flagIndex, 1) + ".DS", errorDsrc);
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flagIndex, 1) + ".C", "Danger");
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flagIndex, 2) + ".DS", warningDsrc);
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flagIndex, 2) + ".C", "Warning");
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flagIndex, 3) + ".C", true);
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flagIndex, 3) + ".C", "Ok");
            // Reassigning flagIndex moves all following paths to flag 2; the state indexes restart
            // at 1.
            flagIndex = "2";
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_NAME(flagIndex) + ".TT", "lblSupplyVoltage");
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flagIndex, 1) + ".DS", supplyVoltageErrorDsrc);
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flagIndex, 1) + ".C", "Danger");
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flagIndex, 2) + ".C", true);
            bson.SetElement(widgetPath + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flagIndex, 2) + ".C", "Ok");
        }

        /// <summary>
        /// Binds LED slots 1 to 4 and the key switch indicator to _StatusFlags of Lan1Status only,
        /// each with its own ComCardProStatusConst value. The Lan2Status block is not read here.
        /// </summary>
        protected override void WriteHardwareInfos(BsonDocument bson)
        {
            var healthStatusConst = new ComCardProStatusConst();
            var okLedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, healthStatusConst._OK_LED);
            bson.SetElement("GUI.Leds.1.DS", okLedDsrc);

            var dataDiodeLedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, healthStatusConst._DATA_DIODE_ACTIVE_CARD);
            bson.SetElement("GUI.Leds.2.DS", dataDiodeLedDsrc);

            // Slot 3 uses the RS485 bus constant, the same one WriteServiceInfos uses for the
            // active-card field.
            var m1LedsDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, healthStatusConst._RS485_BUS_ACTIVE);
            bson.SetElement("GUI.Leds.3.DS", m1LedsDsrc);

            var programStateDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, healthStatusConst._SYSTEM_PROG_STATE_UNLOCKED);
            bson.SetElement("GUI.Leds.4.DS", programStateDsrc);

            var keySwitchDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, healthStatusConst.KEY_SWITCH_UNLOCKED);
            bson.SetElement("GUI.KeySwitchUnlocked.DS", keySwitchDsrc);
        }

        protected override void WriteCommonInfos(BsonDocument bson)
        {
            // Writes two CPU widgets, both in channel 1: the first reads the Lan1Status block and
            // the second the Lan2Status block. Their label keys make their BSON paths differ.
            WriteCpuInfo(bson, GuiWidgetOrder.COMCARDPRO_CPU1, "lblCpu1", TelterenComCardAddress.Lan1Status);
            WriteCpuInfo(bson, GuiWidgetOrder.COMCARDPRO_CPU2, "lblCpu2", TelterenComCardAddress.Lan2Status);
        }

        /// <summary>
        /// The widget path is built from the label key, so two calls with the same key would
        /// overwrite each other's entries. Fields 1 and 2 show _CPULoad and _MemoryUsage of the
        /// given block, both with .DP set to 1 and the unit_percent key.
        /// </summary>
        private static void WriteCpuInfo(BsonDocument bson, GuiWidgetOrder widgetOrder, string widgetNameLblKey, BlockAddress<ComCardProStatus> blockAddress)
        {
            var widgetPath = "GUI.Channels.1.Widgets." + widgetNameLblKey;

            bson.SetElement(widgetPath + ".UIType.Name.C", "Fields");
            //Don't use bob constant ATG_COLOR_FIELDS, because it's an obsolete constant and version could be one.
            bson.SetElement(widgetPath + ".UIType.Version.C", 1);

            bson.SetElement(widgetPath + ".UIPriority.C", 2);
            bson.SetElement(widgetPath + ".UIOrder.C", (int)widgetOrder);
            bson.SetElement(widgetPath + ".Name.TT", widgetNameLblKey);
            string indexId = "1";
            var infoDsrc = BlockDataSourceHelper.CreateBlockDataSource(blockAddress, s => s._CPULoad);

            // FIELD_NAME, FIELD_VALUE and FIELD_UNIT come from the statically imported
            // UIMetaDataFieldsWidgetPaths and take the field index as a string.
            bson.SetElement(widgetPath + FIELD_NAME(indexId) + ".TT", "lblCpuLoad");
            bson.SetElement(widgetPath + FIELD_VALUE(indexId) + ".DS", infoDsrc);
            bson.SetElement(widgetPath + FIELD_VALUE(indexId) + ".DP", 1);
            bson.SetElement(widgetPath + FIELD_UNIT(indexId) + ".C", "unit_percent");

            indexId = "2";

            infoDsrc = BlockDataSourceHelper.CreateBlockDataSource(blockAddress, s => s._MemoryUsage);

            bson.SetElement(widgetPath + FIELD_NAME(indexId) + ".TT", "lblMemoryUsage");
            bson.SetElement(widgetPath + FIELD_VALUE(indexId) + ".DS", infoDsrc);
            bson.SetElement(widgetPath + FIELD_VALUE(indexId) + ".DP", 1);
            bson.SetElement(widgetPath + FIELD_UNIT(indexId) + ".C", "unit_percent");
        }

        protected override void WriteInterfaceInfos(BsonDocument bson)
        {
            // Writes five Rx, Tx and error counter widgets: RS485 in channel 1, Ethernet in
            // channels 2 and 3, and USB and Modbus RTU in channel 4. Only the channel 3 Ethernet
            // widget reads Lan2Status; all others read Lan1Status.
            string widgetPath = "";
            widgetPath = "GUI.Channels.1.Widgets.RS485Interface";
            var RxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._RS485InterfaceInfo._BytesReceived);
            var TxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._RS485InterfaceInfo._BytesSend);
            var ErrDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._RS485InterfaceInfo._Errors);
            WriteInterfaceInfo(bson, widgetPath, "lblRS485Interface", GuiWidgetOrder.COMCARDPRO_RS485_INTERF, RxDSource, TxDSource, ErrDSource);

            widgetPath = "GUI.Channels.2.Widgets.EthernetInterface";
            RxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._EthernetInterfaceInfo._BytesReceived);
            TxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._EthernetInterfaceInfo._BytesSend);
            ErrDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._EthernetInterfaceInfo._Errors);
            WriteInterfaceInfo(bson, widgetPath, "lblEthernetInterface", GuiWidgetOrder.COMCARDPRO_ETHERNET_INTERF, RxDSource, TxDSource, ErrDSource);

            // Uses the same widget name, label and order value as the channel 2 Ethernet widget;
            // only the channel number in the path keeps the two apart.
            widgetPath = "GUI.Channels.3.Widgets.EthernetInterface";
            RxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._EthernetInterfaceInfo._BytesReceived);
            TxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._EthernetInterfaceInfo._BytesSend);
            ErrDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._EthernetInterfaceInfo._Errors);
            WriteInterfaceInfo(bson, widgetPath, "lblEthernetInterface", GuiWidgetOrder.COMCARDPRO_ETHERNET_INTERF, RxDSource, TxDSource, ErrDSource);

            widgetPath = "GUI.Channels.4.Widgets.USBInterface";
            RxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._USBInterfaceInfo._BytesReceived);
            TxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._USBInterfaceInfo._BytesSend);
            ErrDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._USBInterfaceInfo._Errors);
            WriteInterfaceInfo(bson, widgetPath, "lblUSBInterface", GuiWidgetOrder.COMCARDPRO_USB_INTERF, RxDSource, TxDSource, ErrDSource);

            // Second widget in channel 4; its distinct widget name keeps it from overwriting the
            // USB entries.
            widgetPath = "GUI.Channels.4.Widgets.ModbusRTUInterface";
            RxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusRTUInterfaceInfo._BytesReceived);
            TxDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusRTUInterfaceInfo._BytesSend);
            ErrDSource = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusRTUInterfaceInfo._Errors);
            WriteInterfaceInfo(bson, widgetPath, "lblModbusRTUInterface", GuiWidgetOrder.COMCARDPRO_MODBUS_RTU_INTERF, RxDSource, TxDSource, ErrDSource);
        }

        protected override void WriteServiceInfos(BsonDocument bson)
        {
            // Fills four channels (general states, LAN1 services, LAN2 services, external
            // interfaces), then records the system name. sc supplies the Service_Active and
            // Service_Connected values tested against each service's _Service_Flags, and sh
            // supplies the values tested against _StatusFlags.
            string widgetPath = "";
            var sc = new ServiceInfoConst();
            var sh = new ComCardProStatusConst();

            bson.SetElement("GUI.Channels.1.Name.TT", "lblGeneralStates");

            widgetPath = "GUI.Channels.1.Widgets.ActiveCC";
            // Each field here pairs a data-source state shown Blue with a constant-true state
            // shown Gray.
            UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, widgetPath, 1, GuiWidgetOrder.COMCARDPRO_REDUNDANCY, "lblRedundancy");
            var activeCcDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._StatusFlags, 4, sh._REDUNDANCY_ACTIVE);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblEnabled");
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("1", 1) + ".DS", activeCcDsrc);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("1", 1) + ".C", "Blue");
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("1", 2) + ".C", true);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("1", 2) + ".C", "Gray");

            // The active-card field reuses the RS485 bus constant that LED slot 3 in
            // WriteHardwareInfos also reads.
            var cardActiveStatusDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._StatusFlags, 4, sh._RS485_BUS_ACTIVE);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblActiveCard");
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("2", 1) + ".DS", cardActiveStatusDsrc);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("2", 1) + ".C", "Blue");
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("2", 2) + ".C", true);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("2", 2) + ".C", "Gray");

            widgetPath = "GUI.Channels.1.Widgets.LicenseSrv";
            // Reads _IsValid of the separate LicenseStatus block rather than a status flag. Only
            // the middle source is passed; connection count and connected are null.
            var licenseValidDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.LicenseStatus, s => s._IsValid, 1, 255);
            WriteServiceInfo(bson, widgetPath, "lblLicenseAvailable", GuiWidgetOrder.COMCARDPRO_LICENSE, null, licenseValidDsrc, null, 1);

            widgetPath = "GUI.Channels.1.Widgets.DataDiode";
            var dataDiodeDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._StatusFlags, 4, sh._DATA_DIODE_ACTIVE_CARD);
            WriteServiceInfo(bson, widgetPath, "lblDataDiode", GuiWidgetOrder.COMCARDPRO_DATA_DIODE, null, dataDiodeDsrc, null, 1);

            widgetPath = "GUI.Channels.1.Widgets.KeySwitch";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, widgetPath, 1, GuiWidgetOrder.COMCARDPRO_KEY_SWITCH, "lblKeySwitch");
            var keySwitchDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._StatusFlags, 4, sh._KEY_SWITCH_UNLOCKED);
            // Field 1 reverses the usual colours: labelled as locked, it shows Gray for the
            // unlocked source state and Blue for the constant-true state. Field 2 keeps the usual
            // Blue then Gray.
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblKeySwitchLocked");
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("1", 1) + ".DS", keySwitchDsrc);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("1", 1) + ".C", "Gray");
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("1", 2) + ".C", true);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("1", 2) + ".C", "Blue");
            var configAllowedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._StatusFlags, 4, sh._SYSTEM_PROG_STATE_UNLOCKED);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblConfigAllowed");
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("2", 1) + ".DS", configAllowedDsrc);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("2", 1) + ".C", "Blue");
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("2", 2) + ".C", true);
            bson.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("2", 2) + ".C", "Gray");

            //card side 2
            bson.SetElement("GUI.Channels.2.Name.TT", "lblLan1");
            // Every channel 2 widget reads Lan1Status. Services with connections pass three
            // sources from the same service info: _ConnectionCount plus the Service_Active and
            // Service_Connected tests on _Service_Flags. The web server and discovery widgets pass
            // only the active source.
            widgetPath = "GUI.Channels.2.Widgets.Lan1Enabled";
            var lan1EnabledDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._StatusFlags, 4, sh._LAN_ENABLED);
            WriteServiceInfo(bson, widgetPath, "lblLan1", GuiWidgetOrder.COMCARDPRO_LAN_1, null, lan1EnabledDsrc, null, 1);

            widgetPath = "GUI.Channels.2.Widgets.ModbusTCPSrv";
            var lan1ModbusTcpConnectionCountDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusTCPServiceInfo._ConnectionCount);
            var lan1ModbusTcpServiceDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusTCPServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            var lan1ModbusTcpConnectedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusTCPServiceInfo._Service_Flags, 2, (uint)sc.Service_Connected);
            WriteServiceInfo(bson, widgetPath, "lblModbusTCPService", GuiWidgetOrder.COMCARDPRO_LAN_1_MODBUS_TCP, lan1ModbusTcpConnectionCountDsrc, lan1ModbusTcpServiceDsrc, lan1ModbusTcpConnectedDsrc, 1);

            widgetPath = "GUI.Channels.2.Widgets.OpcUASrv";
            var lan1OpcConnectionCountDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._OpcUAServiceInfo._ConnectionCount);
            var lan1OpcServiceDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._OpcUAServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            var lan1OpcConnectedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._OpcUAServiceInfo._Service_Flags, 2, (uint)sc.Service_Connected);
            WriteServiceInfo(bson, widgetPath, "lblOPCUAService", GuiWidgetOrder.COMCARDPRO_LAN_1_OPC_UA, lan1OpcConnectionCountDsrc, lan1OpcServiceDsrc, lan1OpcConnectedDsrc, 1);

            widgetPath = "GUI.Channels.2.Widgets.WebServerSrv";
            var lan1WebServerDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._WebServerServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            WriteServiceInfo(bson, widgetPath, "lblWebServer", GuiWidgetOrder.COMCARDPRO_WEB_SERVER, null, lan1WebServerDsrc, null, 1);


            widgetPath = "GUI.Channels.2.Widgets.MachineStudioSrv";
            var lan1MachineStudioConnectionCountDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._MachineStudioServiceInfo._ConnectionCount);
            var lan1MachineStudioDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._MachineStudioServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            var lan1MachineStudioConnectedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._MachineStudioServiceInfo._Service_Flags, 2, (uint)sc.Service_Connected);
            WriteServiceInfo(bson, widgetPath, "lblMachineStudioService", GuiWidgetOrder.COMCARDPRO_MACHINE_STUDIO, lan1MachineStudioConnectionCountDsrc, lan1MachineStudioDsrc, lan1MachineStudioConnectedDsrc, 1);

            widgetPath = "GUI.Channels.2.Widgets.AtgService";
            var lan1AtgConnectionCountDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._CollectionTaskServiceInfo._ConnectionCount);
            var lan1AtgDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._CollectionTaskServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            var lan1AtgConnectedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._CollectionTaskServiceInfo._Service_Flags, 2, (uint)sc.Service_Connected);
            WriteServiceInfo(bson, widgetPath, "lblAtgService", GuiWidgetOrder.COMCARDPRO_ATG_SERVICE, lan1AtgConnectionCountDsrc, lan1AtgDsrc, lan1AtgConnectedDsrc, 1);

            widgetPath = "GUI.Channels.2.Widgets.DiscoverySrv";
            var discoveryDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._DiscoveryServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            WriteServiceInfo(bson, widgetPath, "lblAutoDiscovery", GuiWidgetOrder.COMCARDPRO_AUTO_DISCOVERY, null, discoveryDsrc, null, 1);

            //card side 3
            bson.SetElement("GUI.Channels.3.Name.TT", "lblLan2");


            // Channel 3 covers part of channel 2 against Lan2Status: the LAN enabled flag, OPC UA
            // and Modbus TCP, with OPC UA written before Modbus TCP here.
            widgetPath = "GUI.Channels.3.Widgets.Lan2Enabled";
            var lan2EnabledDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._StatusFlags, 4, sh._LAN_ENABLED);
            WriteServiceInfo(bson, widgetPath, "lblLan2", GuiWidgetOrder.COMCARDPRO_LAN_2, null, lan2EnabledDsrc, null, 1);

            widgetPath = "GUI.Channels.3.Widgets.OpcUASrv";
            var lan2OpcConnectionCountDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._OpcUAServiceInfo._ConnectionCount);
            var lan2OpcServiceDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._OpcUAServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            var lan2OpcConnectedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._OpcUAServiceInfo._Service_Flags, 2, (uint)sc.Service_Connected);
            WriteServiceInfo(bson, widgetPath, "lblOPCUAService", GuiWidgetOrder.COMCARDPRO_LAN_2_OPC_UA, lan2OpcConnectionCountDsrc, lan2OpcServiceDsrc, lan2OpcConnectedDsrc, 1);

            widgetPath = "GUI.Channels.3.Widgets.ModbusTCPSrv";
            var lan2ModbusTcpConnectionCountDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._ModbusTCPServiceInfo._ConnectionCount);
            var lan2ModbusTcpServiceDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._ModbusTCPServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            var lan2ModbusTcpConnectedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan2Status, s => s._ModbusTCPServiceInfo._Service_Flags, 2, (uint)sc.Service_Connected);
            WriteServiceInfo(bson, widgetPath, "lblModbusTCPService", GuiWidgetOrder.COMCARDPRO_LAN_2_MODBUS_TCP, lan2ModbusTcpConnectionCountDsrc, lan2ModbusTcpServiceDsrc, lan2ModbusTcpConnectedDsrc, 1);

            //card side 4
            bson.SetElement("GUI.Channels.4.Name.TT", "lblExternalInterfaces");

            widgetPath = "GUI.Channels.4.Widgets.USB";
            var usbConnectedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._StatusFlags, 4, sh._USB_CONNECTED);
            // USB passes only the third source and 2 as the last argument, where every other
            // WriteServiceInfo call in this method passes 1.
            WriteServiceInfo(bson, widgetPath, "lblUsb", GuiWidgetOrder.COMCARDPRO_USB, null, null, usbConnectedDsrc, 2);

            widgetPath = "GUI.Channels.4.Widgets.ModbusRTUSrv";
            var m1RtuConnectionCountDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusRTUServiceInfo._ConnectionCount);
            var m1RtuServiceDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusRTUServiceInfo._Service_Flags, 2, (uint)sc.Service_Active);
            var m1RtuConnectedDsrc = BlockDataSourceHelper.CreateBlockDataSource(TelterenComCardAddress.Lan1Status, s => s._ModbusRTUServiceInfo._Service_Flags, 2, (uint)sc.Service_Connected);

            WriteServiceInfo(bson, widgetPath, "lblModbusRTUService", GuiWidgetOrder.COMCARD_MODBUS_RTU, m1RtuConnectionCountDsrc, m1RtuServiceDsrc, m1RtuConnectedDsrc, 1);

            // Written last, taking BasicSetting.SystemName as it is at the moment this method
            // runs.
            bson.SetElement("Helper.SystemName.C", BasicSetting.SystemName);
        }

        protected override void WriteCardInfoMetaData(BsonDocument bson)
        {
            // Card info metadata is produced entirely by CardInfoMetaData.WriteToContainer.
            CardInfoMetaData.WriteToContainer(bson);
        }

        protected override void WriteServiceData(BsonDocument bson, string widgetPathPrefix, int orderId)
        {
            // Forwards the caller's path prefix and order id unchanged to ServiceDataWidget.
            ServiceDataWidget.WriteServiceData(bson, widgetPathPrefix, orderId);
        }

        protected override void AddCardInfo(BsonDocument statusBson)
        {
            // Card info goes under the Data prefix together with this card's type string and the
            // Comcardpro module type.
            HardwareState.AddCardInfo(statusBson, "Data", "A6500-CP", WendyComCardProfile.moduleTypes.Comcardpro);
        }

        protected override void AddSWStateFields(BsonDocument statusBson)
        {
            // Software state fields go under the same Data prefix as AddCardInfo.
            HardwareState.AddSWStateFields(statusBson, "Data");
        }

        protected override void WriteConfigurationVersion(BsonDocument bson)
        {
            var infos = new MyAssemblyInfo();
            // Major, Minor and Build are written as separate values, and InformationalVersion as
            // the text form, all read from a new MyAssemblyInfo.
            bson.SetElement("Data.Info.ConfigurationVersion.Major.C", infos.Major);
            bson.SetElement("Data.Info.ConfigurationVersion.Minor.C", infos.Minor);
            bson.SetElement("Data.Info.ConfigurationVersion.Build.C", infos.Build);
            bson.SetElement("Data.Info.ConfigurationVersion.AsText.C",infos.InformationalVersion);
        }

        protected override void WriteModbusStructureVersion(BsonDocument bson)
        {
            // Values come only from the three private constants, so changing the written structure
            // version means editing those constants.
            bson.SetElement("Data.Info.Modbus.StructureVersion.C", MODBUS_GROUPING_STRUCTURE_VERSION);
            bson.SetElement("Data.Info.Modbus.StructVersMajor.C", MODBUS_STRUCTURE_VERSION_MAJOR);
            bson.SetElement("Data.Info.Modbus.StructVersMinor.C", MODBUS_STRUCTURE_VERSION_MINOR);   
        }

        protected override void ReadMetaDataFromContainer(AbstractServiceConfig config)
        {
            // A missing element yields the fallback string error, which equals neither constant,
            // so an absent name or version fails the same way as a wrong one. The name is checked
            // first, so a config with both wrong reports Profile.Name.
            if (config.ConfigBson.GetElementValueOrFallback<string>("Profile.Name", "error") != ProfileName)
            {
                throw new ProfileConstandException("Profile.Name");
            }

            if (config.ConfigBson.GetElementValueOrFallback<string>("Profile.Version", "error") != ProfileVersion)
            {
                throw new ProfileConstandException("Profile.Version");
            }
        }

        /// <summary>
        /// These getters return the public constants, and ReadMetaDataFromContainer compares the
        /// stored values against them.
        /// </summary>
        public override string ProfileName { get { return TELTEREN_PROFILE_NAME; } }
        public override string ProfileVersion { get { return TELTEREN_PROFILE_VERSION; } }

        /// <summary>
        /// One static logger for the class, named after the declaring type; WriteEventDefinitions
        /// uses it when the compressed events do not fit the block.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
