/*
 * Holds the standard Telteren Modbus service configuration as a profile built from four
 * sub-view-models, and moves it to and from an AbstractServiceConfig. The constructor creates the
 * sub-models and subscribes to each one's PropertyChanged, so a change in any of them re-raises
 * HasChanges on the profile. ReadFromContainer first checks the stored profile name and version
 * stamps and then loads each sub-model. WriteToContainer writes the stamps, the sub-models and the
 * header data. The factory opens a stored config as this profile only when both stamps match, and
 * otherwise returns null; it also creates blank profiles and reports support only for
 * ModbusServiceImpl devices.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.Profile;
using CommonDeviceInterface.Profile;
using RalveZo;
using SyvaTec.Services.ModbusService.Profile.Common;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using DeviceUtilityConfigureModule.Helper;
using ModbusSettingsViewModel = SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups.ModbusSettingsViewModel;
using ModbusHoldingRegisterViewModel = SeldaRen.Services.ModbusService.Profile.Common.ModbusHoldingRegisterViewModel;
using ModbusServiceProfileRanges = SeldaRen.Services.ModbusService.Profile.Standard.ModbusServiceProfileRanges;

namespace SyvaTec.Services.ModbusService.Profile.Standard
{
    /// <summary>
    /// Standard Modbus profile of the Telteren Modbus service (stored name
    /// "TelterenModbusServiceProfile", which ModbusServiceImpl's report reads): the sub-view-models
    /// of the free-assignable profile, with the standard register range. BobToWendyConverterModule's Modbus transfer
    /// writes a Wendy standard Modbus profile into it.
    /// </summary>
    public class ModbusServiceProfile : AbstractConfigProfile
    {
        /// <summary>
        /// These two constants are the stamps written to and checked against Info.Profile.Version
        /// and Info.Profile.Name, both by this profile and by its factory. Changing either one
        /// makes configs written earlier fail to open as this profile.
        /// </summary>
        public const string PROFILE_VERSION_0_0 = "0.0";
        public const string PROFILE_NAME = "TelterenModbusServiceProfile";

        /// <summary>
        /// This is the profile's own change flag. SetHasChanges sets it, each ReadFromContainer
        /// clears it, and HasChanges ORs it with the sub-models' flags.
        /// </summary>
        private bool _innerChange = false;
        private ProfileConfigGroup _selectedGroup;

        public ModbusServiceProfile()
        {
            InitSubparts();
        }

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>();
            // The groups are the sub-models' ConfigGroups in a fixed order: general settings, TCP,
            // service settings, then holding registers.
            groups.AddRange(ModbusSettings.ConfigGroups);
            groups.AddRange(ModbusTcpSettings.ConfigGroups);
            groups.AddRange(ModbusServiceSettings.ConfigGroups);
            groups.AddRange(ModbusHoldingRegisterSettings.ConfigGroups);
            return groups;
        }

        private bool InnerChange
        {
            get
            {
                return this._innerChange;
            }
            set
            {
                this._innerChange = value;
                // HasChanges is derived from this flag, so it must be raised as well, or bindings
                // to HasChanges would not refresh.
                RaisePropertyChanged("InnerChange");
                RaisePropertyChanged("HasChanges");
            }
        }

        public override bool HasChanges
        {
            get
            {
                return ModbusServiceSettings.HasChanges || ModbusSettings.HasChanges || ModbusHoldingRegisterSettings.HasChanges || ModbusTcpSettings.HasChanges || InnerChange;
            }
        }

        public override ProfileConfigGroup SelectedGroup
        {
            get
            {
                return this._selectedGroup;
            }
            set
            {
                this._selectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            return new AbstractServiceConfig("TelterenModbusService");
        }

        public override void ReadFromContainer(IDeviceConfig config)
        {
            // A config of any other type is ignored, but InnerChange is still cleared below.
            var conf = config as AbstractServiceConfig;
            if (conf != null)
            {
                // A missing stamp falls back to "error", which matches neither constant. A config
                // without a name or version therefore throws instead of loading as this profile.
                if (conf.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "error") != ProfileName)
                    throw new ProfileConstandException("Info.Profile.Name");
                if (conf.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "error") != ProfileVersion)
                    throw new ProfileConstandException("Info.Profile.Version");
                ModbusSettings.ReadFromContainer(conf.ConfigContainer);
                ModbusTcpSettings.ReadFromContainer(conf.ConfigContainer);
                // The service settings read from the BSON document directly, while the other three
                // sub-models use the container. WriteToContainer keeps the same split.
                ModbusServiceSettings.ReadFromBsonConfig(conf.ConfigBson);
                ModbusHoldingRegisterSettings.ReadFromContainer(conf.ConfigContainer);
            }
            // Clearing the flag after the load means a freshly read profile reports no change of
            // its own; the sub-models keep their own flags.
            InnerChange = false;
        }

        public override void SetHasChanges()
        {
            InnerChange = true;
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            var conf = config as AbstractServiceConfig;
            if (conf != null)
            {
                // The stamps are written with the same values that ReadFromContainer and the
                // factory check, so a written config reopens as this profile.
                conf.ConfigBson.SetElement("Info.Profile.Name", ProfileName);
                conf.ConfigBson.SetElement("Info.Profile.Version", ProfileVersion);
                ModbusSettings.WriteToContainer(conf.ConfigContainer);
                ModbusTcpSettings.WriteToContainer(conf.ConfigContainer);
                ModbusServiceSettings.WriteToBsonConfig(conf.ConfigBson);
                ModbusHoldingRegisterSettings.WriteToContainer(conf.ConfigContainer);
                ModbusServiceProfileHelpers.WriteServiceInfos(conf.ConfigBson);

                // The header takes the display label and the name from the service settings rather
                // than PROFILE_NAME. It also takes the config's last-change data and the UI
                // assembly's informational version.
                ServiceMetadataHelper.WriteStandardServiceHeader(conf.ConfigBson, "lblModbusService", ModbusServiceSettings.ProfileName, config.LastChangeDate, config.LastChangeBy, new CommonUIInterface.Properties.MyAssemblyInfo().InformationalVersion, false);
            }
        }

        private void InitSubparts()
        {
            ModbusSettings = new ModbusSettingsViewModel();
            ModbusSettings.PropertyChanged += HasChanges_PropertyChanged;

            // Each LAN view-model gets a back-reference to this profile. Neither is subscribed on
            // its own; HasChanges sees them only through the ModbusTcpSettings section that wraps
            // them.
            ModbusTcpSettingsLan1 = new ModbusTcpSettingsViewModel("ModbusTcpLan1", "lblLan1", TelterenComCardAddress.ModbusTcpLan1) { Profile = this };
            ModbusTcpSettingsLan2 = new ModbusTcpSettingsViewModel("ModbusTcpLan2", "lblLan2", TelterenComCardAddress.ModbusTcpLan2) { Profile = this };
            ModbusTcpSettings = new ConfigSectionViewModel("lblModbusTcpSetting", new List<IConfigViewModel>() { ModbusTcpSettingsLan1, ModbusTcpSettingsLan2 },
                "SyvaTec", new WendyGroupSummary());
            ModbusTcpSettings.PropertyChanged += HasChanges_PropertyChanged;

            ModbusServiceSettings = new ModbusServiceSettingsViewModel("lblModbusStandardName", new ModbusServiceProfileRanges()) { Profile = this };
            ModbusServiceSettings.PropertyChanged += HasChanges_PropertyChanged;

            ModbusHoldingRegisterSettings = new ModbusHoldingRegisterViewModel() { Profile = this };
            ModbusHoldingRegisterSettings.PropertyChanged += HasChanges_PropertyChanged;
        }

        /// <summary>
        /// All four sub-models share this handler. It ignores which property changed and always
        /// re-raises HasChanges.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasChanges");
        }

        public ModbusSettingsViewModel ModbusSettings { get; private set; }

        public ConfigSectionViewModel ModbusTcpSettings { get; private set; }

        public ModbusTcpSettingsViewModel ModbusTcpSettingsLan1 { get; private set; }

        public ModbusTcpSettingsViewModel ModbusTcpSettingsLan2 { get; private set; }

        public ModbusServiceSettingsViewModel ModbusServiceSettings { get; private set; }

        public ModbusHoldingRegisterViewModel ModbusHoldingRegisterSettings { get; private set; }

        public override string ProfileName => PROFILE_NAME;

        public override string ProfileVersion => PROFILE_VERSION_0_0;
    }

    /// <summary>
    /// Opens a stored standard Telteren Modbus config (such as one that BobToWendyConverterModule's transfer wrote) as
    /// its profile; other configs give null.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    public class ModbusServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public ModbusServiceProfileFactory()
            : base("SyvaTec", "lblModbusService")
        {
        }

        public override string ProfileName4Remoting => "Telteren Modbus Standard Profile";

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Both stamps must equal the constants exactly. A missing element falls back to an
            // empty string, which rejects the config, so the method returns null.
            if (config is AbstractServiceConfig conf
                && conf.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "") == ModbusServiceProfile.PROFILE_NAME
                && conf.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "") == ModbusServiceProfile.PROFILE_VERSION_0_0)
            {
                var prof = new ModbusServiceProfile();
                // ReadFromContainer repeats the stamp checks, which pass here because they were
                // just matched.
                prof.ReadFromContainer(conf);
                return prof;
            }
            return null;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // This is a type test, so subclasses of ModbusServiceImpl also match.
            return device is ModbusServiceImpl;
        }

        public override uint ProfileVersionPriority => 10;

        public override AbstractConfigProfile CreateNew()
        {
            // Nothing is read into the new profile, so it holds the sub-models' defaults and
            // InnerChange starts out false.
            return new ModbusServiceProfile();
        }
    }
}
