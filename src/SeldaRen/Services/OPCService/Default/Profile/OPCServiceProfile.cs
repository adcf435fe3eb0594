/*
 * Edits the OPC service configuration through two settings view models, one for security settings
 * and one for OPC UA settings. Reading and writing a config pass its container to both. Writing
 * also stamps the profile name and version into the config's BSON and adds header and
 * status-widget metadata. Changes count as pending when either view model reports changes or
 * SetHasChanges was called. The factory builds a profile only for configs carrying this profile's
 * name and version "0.0".
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;
using WendyBaseInterface.Config;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.WidgetDescription;
using PelraVia.GeneratedCode;
using static PelraVia.DefaultDataDescriptions.BlockDataSourceHelper;
using PelraVia.DefaultDataDescriptions;
using DravaRia.AtgCommunication;
using SeldaRen.Services.OPCService.Default.Profile.Groups;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace SeldaRen.Services.OPCService.Default.Profile
{
    public class OPCServiceProfile : AbstractConfigProfile
    {
        public static readonly string OPCProfileName = "OpcServiceProfile";

        private ProfileConfigGroup _selectedGroup;
        private bool _innerChange;

        private OpcSettingsViewModel _opcSecuritySettingsViewModel = null;
        private OPCServiceSettingsViewModel _opcUaSettingsViewModel = null;
        /// <summary>
        /// InitSubparts must run first, because the config groups are read from the view models it
        /// creates. The groups returned here are not kept.
        /// </summary>
        public OPCServiceProfile()
        {
            InitSubparts();
            CreateInitialConfigGroups();
        }

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            var configGroups = new List<ProfileConfigGroup>();

            // Security settings groups come before the OPC UA groups.
            configGroups.AddRange(OpcSecuritySettingsViewModel.ConfigGroups);
            configGroups.AddRange(OpcUaSettingsViewModel.ConfigGroups);

            return configGroups;
        }

        public override Boolean HasChanges
        {
            get
            {
                return OpcSecuritySettingsViewModel.HasChanges || OpcUaSettingsViewModel.HasChanges || InnerChange;
            }
        }

        public override ProfileConfigGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set { _selectedGroup = value; RaisePropertyChanged("SelectedGroup"); }
        }

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            return new AbstractServiceConfig("OPCService");
        }

        /// <summary>
        /// Configs of another type leave the view models as they are, but the manual change flag is
        /// still cleared.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig cfg)
            {
                DravaRia.AtgCommunication.AtgContainer content = cfg.ConfigContainer;
                OpcSecuritySettingsViewModel.ReadFromContainer(content);
                OpcUaSettingsViewModel.ReadFromContainer(content);
            }
            InnerChange = false;
        }

        private Boolean InnerChange
        {
            get
            {
                return _innerChange;
            }
            // Raises HasChanges too, because HasChanges depends on this flag.
            set
            {
                _innerChange = value;
                RaisePropertyChanged("InnerChange");
                RaisePropertyChanged("HasChanges");
            }
        }

        public override void SetHasChanges() => InnerChange = true;

        public override void WriteToContainer(IDeviceConfig config)
        {
                if (!(config is AbstractServiceConfig cfg)) return;

                // The factory looks for exactly this name and version; if either differs, configs
                // written here are no longer recognised there.
                cfg.ConfigBson.SetElement("Info.Profile.Name", OPCProfileName);
                cfg.ConfigBson.SetElement("Info.Profile.Version", "0.0");

                AtgContainer Content = cfg.ConfigContainer;

                OpcSecuritySettingsViewModel.WriteToContainer(Content);
                OpcUaSettingsViewModel.WriteToContainer(Content);

                WriteServiceInfos(cfg.ConfigBson);
                ServiceMetadataHelper.WriteServiceHeader(cfg.ConfigBson, "lblOpcService", config.LastChangeDate, config.LastChangeBy, "UI.");
            
        }

        /// <summary>
        /// Adds the OPC UA entry to the status widget. All three values read the WendyComCardStatus
        /// block at address 4,1,0: the connection count, plus the service flags tested against the
        /// Active and Connected values.
        /// </summary>
        private void WriteServiceInfos(BsonParser.BsonDocument bson)
        {
            String TTRootServices = "UI.GUI.Channels.1.Widgets";

            String servicePath = "";

            ServiceInfoConst values = new ServiceInfoConst();

            //Widget (Services)
            bson.SetElement("UI.GUI.Channels.1.Name.TT", "lblStates");

            // OPC UA Service Status Block 1
            servicePath = TTRootServices + ".OpcUASrv";
            var OpcUaConnectCount = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._OpcUAServiceInfo._ConnectionCount, null, null);
            var OpcUaSrvFlags_Active = CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._OpcUAServiceInfo._Service_Flags, (ushort)2, (uint)values.Service_Active);
            var OpcUaSrvFlags_Connect = CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._OpcUAServiceInfo._Service_Flags, (ushort)2, (uint)values.Service_Connected);

            ServiceMetadataHelper.WriteServiceInfo(bson, servicePath, "lblOPCUAService", GuiWidgetOrder.COMCARD_OPC_UA, OpcUaConnectCount, OpcUaSrvFlags_Active, OpcUaSrvFlags_Connect, "Fields");
        }

        private void InitSubparts()
        {
            _opcSecuritySettingsViewModel = new OpcSettingsViewModel();
            // The OPC UA view model gets a reference back to this profile.
            _opcUaSettingsViewModel = new OPCServiceSettingsViewModel
            {
                Profile = this
            };

            OpcSecuritySettingsViewModel.PropertyChanged += HasChanges_PropertyChanged;
            OpcUaSettingsViewModel.PropertyChanged += HasChanges_PropertyChanged;
        }

        /// <summary>
        /// Any property change in either view model is passed on as a HasChanges change, whatever
        /// the property name.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e) => RaisePropertyChanged("HasChanges");

        public OpcSettingsViewModel OpcSecuritySettingsViewModel => _opcSecuritySettingsViewModel;

        public OPCServiceSettingsViewModel OpcUaSettingsViewModel => _opcUaSettingsViewModel;
    }

    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class OPCServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 1;

        public OPCServiceProfileFactory() : base("SeldaRen", "lblOPCService")
        {
        }

        public override string ProfileName4Remoting => "OPC Service Profile";

        /// <summary>
        /// Returns null unless the config is a service config tagged with this profile's name and
        /// version "0.0"; otherwise it loads a new profile from that config.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            if (!(config is AbstractServiceConfig cfg) 
                || cfg.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "") != OPCServiceProfile.OPCProfileName 
                || cfg.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "") != "0.0")
            {
                return null;
            }

            var profile = new OPCServiceProfile();
            profile.ReadFromContainer(cfg);
            return profile;
        }

        /// <summary>
        /// Requires the exact OPCServiceImpl type, so derived service types are not supported.
        /// </summary>
        public override bool SupportsDevice(IDevice device) => device.GetType() == typeof(OPCServiceImpl);

        public override AbstractConfigProfile CreateNew() => new OPCServiceProfile();
    }
}
