/*
 * Keeps the free-assignable Modbus service configuration in three settings view models and moves
 * it between a service config's container and its BSON document. Reading fills the three parts
 * from the config and clears the profile's own change flag. Writing stamps the profile name and
 * version into the BSON, writes each part, then adds status-widget descriptions for the TCP and
 * RTU services and a service header. HasChanges combines the parts' flags with the internal flag.
 * Any property change on a part re-raises HasChanges, so bound views refresh.
 */
using System.Collections.Generic;
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.Config;
using SeldaRen.Services.ModbusService.Profile.Common;
using SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups;

namespace SeldaRen.Services.ModbusService.Profile.FreeAssignable
{
    public class ModbusServiceProfile : AbstractConfigProfile
    {
        /// <summary>
        /// The factory accepts both versions when loading, but writing always stamps 0.1 through
        /// ProfileVersion, so a 0.0 config that is loaded and saved comes back as 0.1.
        /// </summary>
        public const string PROFILE_VERSION_0_0 = "0.0";
        public const string PROFILE_VERSION_0_1 = "0.1";

        /// <summary>
        /// Written to Info.Profile.Name on save and compared by the factory on load, so changing it
        /// stops existing configs from being recognized.
        /// </summary>
        public const string ModbusProfileName = "FreeAssignableModbusProfile";

        /// <summary>
        /// Backing flag for InnerChange: SetHasChanges sets it and ReadFromContainer clears it.
        /// </summary>
        private bool _innerChange;

        private ProfileConfigGroup _selectedGroup;

        public ModbusServiceProfile()
        {
            // The parts must exist before use, because HasChanges, the config groups and
            // read/write all dereference them without null checks.
            InitSubparts();
        }

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            // The group list follows this order: general Modbus settings, then service settings,
            // then holding registers.
            System.Collections.Generic.List<ProfileConfigGroup> configGroups = new System.Collections.Generic.List<ProfileConfigGroup>();

            configGroups.AddRange(ModbusSettings.ConfigGroups);
            configGroups.AddRange(ModbusServiceSettings.ConfigGroups);
            configGroups.AddRange(ModbusHoldingRegisterSettings.ConfigGroups);

            return configGroups;
        }

        #region private fields
        private bool InnerChange
        {
            get { return _innerChange; }
            // HasChanges is raised as well because its getter includes this flag.
            set { _innerChange = value; RaisePropertyChanged("InnerChange"); RaisePropertyChanged("HasChanges"); }
        }
        #endregion

        #region overridden functions

        public override bool HasChanges 
        {
            get 
            { 
                // True as soon as any of the three parts, or the profile's own flag, reports a
                // change.
                return ModbusServiceSettings.HasChanges ||
                    ModbusSettings.HasChanges ||
                    ModbusHoldingRegisterSettings.HasChanges ||
                    InnerChange; 
            }
        }

        public override ProfileConfigGroup SelectedGroup 
        { 
            get => _selectedGroup; 
            set { _selectedGroup = value; RaisePropertyChanged("SelectedGroup"); } 
        }

        public override CommonDeviceInterfaces.Device.IDeviceConfig CreateNewDefaultConfig()
        {
            return new AbstractServiceConfig("ModbusService");
        }

        public override void ReadFromContainer(IDeviceConfig config)
        {
            // Configs of another type are skipped, but InnerChange is still reset below.
            if (config is AbstractServiceConfig serviceConfig)
            {
                ModbusSettings.ReadFromContainer(serviceConfig.ConfigContainer);
                ModbusServiceSettings.ReadFromContainer(serviceConfig.ConfigContainer);
                // Service settings are the only part read from both the container and the BSON
                // document.
                ModbusServiceSettings.ReadFromBsonConfig(serviceConfig.ConfigBson);
                ModbusHoldingRegisterSettings.ReadFromContainer(serviceConfig.ConfigContainer);
            }

            // Clears only the profile's flag; the parts' own HasChanges are left as they are.
            InnerChange = false;
        }

        public override void SetHasChanges()
        {
            InnerChange = true;
        }

        #endregion

        public override void WriteToContainer(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig serviceConfig)
            {
                // Name and version are written first; the factory's CreateFromConfig later needs
                // both to recognize this config.
                serviceConfig.ConfigBson.SetElement("Info.Profile.Name", ModbusProfileName);
                serviceConfig.ConfigBson.SetElement("Info.Profile.Version", ProfileVersion);

                ModbusSettings.WriteToContainer(serviceConfig.ConfigContainer);
                ModbusServiceSettings.WriteToContainer(serviceConfig.ConfigContainer);
                ModbusServiceSettings.WriteToBsonConfig(serviceConfig.ConfigBson);
                ModbusHoldingRegisterSettings.WriteToContainer(serviceConfig.ConfigContainer);

                // The status widgets are written after the settings.
                WriteServiceInfos(serviceConfig.ConfigBson);

                // The header takes the user-visible profile name from the service settings and the
                // change date and author from the config.
                ServiceMetadataHelper.WriteServiceHeader(serviceConfig.ConfigBson, "lblModbusService",
                    ModbusServiceSettings.ProfileName, config.LastChangeDate, config.LastChangeBy);
            }
        }

        private void WriteServiceInfos(BsonDocument bson)
        {
            // Every widget entry goes under channel 1's widget list, one subkey per service.
            string basePathUi = "UI.GUI.Channels.1.Widgets";
            string pathUi = "";
            ServiceInfoConst sRes = new ServiceInfoConst();
            ComCardStatusConst csRes = new ComCardStatusConst();

            bson.SetElement("UI.GUI.Channels.1.Name.TT", "lblStates");

            pathUi = basePathUi + ".ModbusTCPSrv";
            // All three sources read the same block address: the connection count, and two
            // different bits of the service flags selected by the ServiceInfoConst values. The
            // same variables are reused below for the RTU entries.
            BlockDataSource cbdsTcpConnectionCount = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._ModbusTCPServiceInfo._ConnectionCount);
            BlockDataSource cbdsTcpServiceFlags = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._ModbusTCPServiceInfo._Service_Flags, 2, sRes.Service_Active);
            BlockDataSource cbdsTcpServiceConnected = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._ModbusTCPServiceInfo._Service_Flags, 2, sRes.Service_Connected);

            ServiceMetadataHelper.WriteServiceInfo(bson, pathUi, "lblModbusTCPService", GuiWidgetOrder.COMCARD_MODBUS_TCP, cbdsTcpConnectionCount, cbdsTcpServiceFlags, cbdsTcpServiceConnected, "Fields");

            pathUi = basePathUi + ".ModbusRTUSrv";
            cbdsTcpConnectionCount = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._ModbusRTUServiceInfo._ConnectionCount);
            cbdsTcpServiceFlags = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._ModbusRTUServiceInfo._Service_Flags, 2, sRes.Service_Active);
            cbdsTcpServiceConnected = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._ModbusRTUServiceInfo._Service_Flags, 2, sRes.Service_Connected);

            ServiceMetadataHelper.WriteServiceInfo(bson, pathUi, "lblModbusRTUService", GuiWidgetOrder.COMCARD_MODBUS_RTU, cbdsTcpConnectionCount, cbdsTcpServiceFlags, cbdsTcpServiceConnected, "Fields");
        }

        /// <summary>
        /// The service and holding-register view models get a back reference to this profile. All
        /// three are subscribed, so any of their property changes re-raises HasChanges.
        /// </summary>
        private void InitSubparts()
        {
            ModbusSettings = new ModbusSettingsViewModel();
            ModbusSettings.PropertyChanged += HasChanges_PropertyChanged;

            ModbusServiceSettings = new ModbusServiceSettingsViewModel();
            ModbusServiceSettings.Profile = this;
            ModbusServiceSettings.PropertyChanged += HasChanges_PropertyChanged;

            ModbusHoldingRegisterSettings = new ModbusHoldingRegisterViewModel();
            ModbusHoldingRegisterSettings.Profile = this;
            ModbusHoldingRegisterSettings.PropertyChanged += HasChanges_PropertyChanged;
        }

        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fires for every property name, without filtering.
            RaisePropertyChanged("HasChanges");
        }

        public ModbusSettingsViewModel ModbusSettings { get; private set; }
        public ModbusServiceSettingsViewModel ModbusServiceSettings { get; private set; }
        public ModbusHoldingRegisterViewModel ModbusHoldingRegisterSettings { get; private set; }

        public override string ProfileName 
        {
            get
            {
                // Comes from the service settings, so it follows what the user entered there.
                return ModbusServiceSettings.ProfileName;
            }
        }

        public override string ProfileVersion 
        {
            get
            {
                // Fixed, so every save writes version 0.1.
                return PROFILE_VERSION_0_1;
            }
        }

    }
}
