/*
 * Defines the free-assignable Modbus service profile, the MEF-exported factory that creates it new
 * or from a stored service config, a descriptor that offers it for creation, and the register
 * range bounds. The profile is built from four sub view models: general Modbus settings, a section
 * that wraps LAN1 and LAN2 ModbusTcpSettingsViewModel instances, service settings, and
 * holding-register settings. It relays their property changes as its own HasChanges. Reading first
 * checks the stored profile name and version and then hands the container or BSON to each sub
 * model. Writing stamps the name and version, hands off to the same sub models, and adds service
 * info and a standard header.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.Profile;
using CommonDeviceInterface.Profile;
using RalveZo;
using SyvaTec.Services.ModbusService.Profile.Common;
using CommonDeviceInterfaces.Device;
using log4net;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using DeviceUtilityConfigureModule.Helper;
using System.Windows.Media;
using ModbusSettingsViewModel = SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups.ModbusSettingsViewModel;
using ModbusHoldingRegisterViewModel = SeldaRen.Services.ModbusService.Profile.Common.ModbusHoldingRegisterViewModel;
using SeldaRen.Services.ModbusService.Profile;

namespace SyvaTec.Services.ModbusService.Profile.FreeAssignable
{
	public class ModbusServiceProfile : AbstractConfigProfile
	{
        #region constants

        public const string PROFILE_VERSION_0_0 = "0.0";
        public const string PROFILE_NAME = "TelterenFreeAssignableModbusProfile";

        #endregion

        #region Private-Member

        /// <summary>
        /// Change flag of the profile itself, separate from the sub models. SetHasChanges sets it,
        /// ReadFromContainer clears it, and HasChanges ORs it in.
        /// </summary>
        private bool _innerChange = false;
        private ProfileConfigGroup _selectedGroup;

        #endregion

        #region Construction

        public ModbusServiceProfile()
        {
            InitSubparts();
        }

        #endregion

        /// <summary>
        /// Group order is general, TCP, service, then holding registers. The sub models already
        /// exist because the constructor creates them.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>();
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
            // HasChanges is computed, so changing this flag must also raise a HasChanges
            // notification for bindings to see the new total.
            set
            {
                this._innerChange = value;
                RaisePropertyChanged("InnerChange");
                RaisePropertyChanged("HasChanges");
            }
        }

        #region IssAbstractConfigProfile

        public override bool HasChanges
        {
            get
            {
                // Has no backing field. The TCP part is read through the section view model, not
                // through the two LAN view models directly.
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

        private void ReadMetaDataFromContainer(AbstractServiceConfig config)
        {
            // A missing element yields the fallback "error", which does not match the name, so it
            // throws just as a wrong name does.
            if(config.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "error") != ProfileName )

                throw new ProfileConstandException("Info.Profile.Name");
            if(config.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "error") != ProfileVersion )
                throw new ProfileConstandException("Info.Profile.Version");
        }


        /// <summary>
        /// The metadata check comes first, so a name or version mismatch throws before any sub
        /// model is changed. A config that is not an AbstractServiceConfig reads nothing but still
        /// clears InnerChange.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            var conf = config as AbstractServiceConfig;
            if (conf != null)
            {
                ReadMetaDataFromContainer(conf);
                ModbusSettings.ReadFromContainer(conf.ConfigContainer);
                ModbusTcpSettings.ReadFromContainer(conf.ConfigContainer);
                // Service settings are read from the BSON document, while the other sub models
                // read from the binary container.
                ModbusServiceSettings.ReadFromBsonConfig(conf.ConfigBson);
                ModbusHoldingRegisterSettings.ReadFromContainer(conf.ConfigContainer);
            }
            InnerChange = false;
        }

        public override void SetHasChanges()
        {
            InnerChange = true;
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            var conf = config as AbstractServiceConfig;
            if(conf != null)
            {
                // Stamping name and version lets ReadMetaDataFromContainer and the factory's
                // CreateFromConfig accept this config when it is read again.
                conf.ConfigBson.SetElement("Info.Profile.Name", ProfileName);
                conf.ConfigBson.SetElement("Info.Profile.Version", ProfileVersion);
                ModbusSettings.WriteToContainer(conf.ConfigContainer);
                ModbusTcpSettings.WriteToContainer(conf.ConfigContainer);
                ModbusServiceSettings.WriteToBsonConfig(conf.ConfigBson);
                ModbusHoldingRegisterSettings.WriteToContainer(conf.ConfigContainer);
                ModbusServiceProfileHelpers.WriteServiceInfos(conf.ConfigBson);

                // The header takes the last-change date and author from the config and the version
                // from the assembly info.
                ServiceMetadataHelper.WriteStandardServiceHeader(conf.ConfigBson, "lblModbusService", ModbusServiceSettings.ProfileName, config.LastChangeDate, config.LastChangeBy, new CommonUIInterface.Properties.MyAssemblyInfo().InformationalVersion, false);
            }
        }
        #endregion //IssAbstractConfigProfile


        #region ConfigSubparts

        private void InitSubparts()
        {
            ModbusSettings = new ModbusSettingsViewModel();
            // Each sub model is subscribed, except the two LAN view models; their changes arrive
            // only through the enclosing section's PropertyChanged.
            ModbusSettings.PropertyChanged += HasChanges_PropertyChanged;

            // Each LAN view model has its own tab id, label key and block address, so the two
            // never edit the same NetworkServiceCfg block. Setting Profile subscribes each to this
            // profile's PropertyChanged.
            ModbusTcpSettingsLan1 = new ModbusTcpSettingsViewModel("ModbusTcpLan1", "lblLan1", TelterenComCardAddress.ModbusTcpLan1) { Profile = this };
            ModbusTcpSettingsLan2 = new ModbusTcpSettingsViewModel("ModbusTcpLan2", "lblLan2", TelterenComCardAddress.ModbusTcpLan2) { Profile = this };

            ModbusTcpSettings = new ConfigSectionViewModel("lblModbusTcpSetting", new List<IConfigViewModel>() { ModbusTcpSettingsLan1, ModbusTcpSettingsLan2 },
                "SyvaTec", new WendyGroupSummary());
            ModbusTcpSettings.PropertyChanged += HasChanges_PropertyChanged;

            // The free-assignable ranges limit registers to 0 to 65534.
            ModbusServiceSettings = new ModbusServiceSettingsViewModel("lblModbusFreeAssignableName", new ModbusServiceProfileRanges()) { Profile = this };
            ModbusServiceSettings.PropertyChanged += HasChanges_PropertyChanged;

            ModbusHoldingRegisterSettings = new ModbusHoldingRegisterViewModel() { Profile = this };
            ModbusHoldingRegisterSettings.PropertyChanged += HasChanges_PropertyChanged;
        }

        /// <summary>
        /// Any property change of a sub model, whatever its name, raises HasChanges.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasChanges");
        }


        #region properties
        public ModbusSettingsViewModel ModbusSettings
        {
            get; private set;
        }

        public ConfigSectionViewModel ModbusTcpSettings
        {
            get; private set;
        }

        public ModbusTcpSettingsViewModel ModbusTcpSettingsLan1
        { 
            get; private set; 
        }

        public ModbusTcpSettingsViewModel ModbusTcpSettingsLan2
        {
            get; private set;
        }

        public ModbusServiceSettingsViewModel ModbusServiceSettings
        {
            get; private set;
        }

        public ModbusHoldingRegisterViewModel ModbusHoldingRegisterSettings
        {
            get; private set;
        }
        #endregion

        #endregion //ConfigSubparts

        #region Interface IConfigurationProfile

        public override string ProfileName
        {
            get
            {
                return PROFILE_NAME;
            }
        }
        public override string ProfileVersion
        {
            get
            {
                return PROFILE_VERSION_0_0;
            }
        }

        #endregion
    }

    /// <summary>
    /// Also exported under its own concrete type so the descriptor's [Import] field can resolve it.
    /// </summary>
    [Export(typeof(ModbusServiceProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class ModbusServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public ModbusServiceProfileFactory()
            : base("SyvaTec", "lblModbusService")
        {
        }

        public override string ProfileName4Remoting => "Telteren Modbus Free Assignable Profile";

        /// <summary>
        /// Returns a loaded profile only when both stored values match the constants exactly.
        /// Missing elements fall back to "", which never matches. For example, the right name with
        /// version "1.0" returns null.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig conf)
            {
                var profileName = conf.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "");
                var version = conf.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "");
                if (profileName == ModbusServiceProfile.PROFILE_NAME && version == ModbusServiceProfile.PROFILE_VERSION_0_0)
                {
                    var prof = new ModbusServiceProfile();
                    prof.ReadFromContainer(conf);
                    return prof;
                }
            }
            return null;
        }

        /// <summary>
        /// True only for devices that are ModbusServiceImpl instances, including subclasses.
        /// </summary>
        public override bool SupportsDevice(IDevice device)
        {
            var service = device as ModbusServiceImpl;
            return service != null;
        }

        public override uint ProfileVersionPriority => 10;

        public override AbstractConfigProfile CreateNew()
        {
            return new ModbusServiceProfile();
        }
    }

    /// <summary>
    /// NonShared gives every import its own descriptor. The factory field is filled by MEF
    /// composition, and Create and SupportsDevice depend on it.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(AbstractConfigProfileFactoryDescriptor))]
    public class ModbusServiceProfileFactoryDescriptor : AbstractConfigProfileFactoryDescriptor
    {
        [Import]
        private ModbusServiceProfileFactory factory;

        public ModbusServiceProfileFactoryDescriptor()
            : base("SyvaTec", "lblModbusFreeAssignableName")
        {
            CanCreate = true;
        }

        public override AbstractConfigProfile Create()
        {
            return factory.CreateNew();
        }

        /// <summary>
        /// Does nothing, so no device filter is applied.
        /// </summary>
        public override void RefreshFilter(IDevice device)
        {
        }

        public override bool SupportsDevice(IDevice device)
        {
            return factory.SupportsDevice(device);
        }

        protected override Brush CreateBrush()
        {
            return GlobalRes["brush_table_row_add"] as Brush;
        }

        protected override System.Windows.FrameworkElement CreateView()
        {
            return new ModbusServiceProfileFactoryDescriptorView();
        }
    }

    public class ModbusServiceProfileRanges : IModbusRegisterRanges
    {
        public ushort MinRegister { get; } = 0;

        /// <summary>
        /// ushort.MaxValue - 1 is 65534, so 65535 lies outside the allowed register range.
        /// </summary>
        public ushort MaxRegister { get; } = ushort.MaxValue - 1;
    }

}
