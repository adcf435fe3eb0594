/*
 * Editable profile for the Dixon6 OPC service, built from a security settings view model and an
 * OPC UA settings view model. Its config groups are the groups of both view models. HasChanges
 * combines their flags with a flag the profile keeps for itself. ReadFromContainer passes the
 * service container to both view models and clears the profile's own flag. WriteToContainer stamps
 * the profile name and version, lets both view models write, then adds the status widget metadata
 * and the service header. The constructor must run InitSubparts first, because
 * CreateInitialConfigGroups reads the view models.
 */
using System.Collections.Generic;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DeviceUtilityConfigureModule.Helper;
using WendyBaseInterface.Config;
using SeldaRen.Services.OPCService.Dixon6.Profile.Groups;
using SeldaRen.Services.OPCService.Default.Profile.Groups;
using WendyProfilModule.Groups;
using GenericUIModule.WidgetDescription;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using BsonParser;

namespace SeldaRen.Services.OPCService.Dixon6.Profile
{
    public class Dixon6OPCServiceProfile : AbstractConfigProfile
    {
        /// <summary>
        /// This name is written to Info.Profile.Name and checked by the factory's CreateFromConfig,
        /// so renaming it stops stored configs from loading into this profile.
        /// </summary>
        public static readonly string OPCProfileName = "Dixon6OpcServiceProfile";
        private ProfileConfigGroup _selectedGroup;
        /// <summary>
        /// The profile's own change flag is set through SetHasChanges and cleared on read,
        /// separately from the view models' flags.
        /// </summary>
        private bool _innerChange;
        private Dixon6OPCSettingsViewModel _opcSecuritySettingsViewModel;
        private OPCServiceSettingsViewModel _opcUaSettingsViewModel;

        public Dixon6OPCServiceProfile()
            : base()
        {
            InitSubparts();
            // The returned list is discarded, but the call makes the security view model build and
            // cache its groups.
            CreateInitialConfigGroups();
        }

        //Create all necessary ConfigGroups.
        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            List<ProfileConfigGroup> retVal = new List<ProfileConfigGroup>();

            retVal.AddRange(OpcSecuritySettingsViewModel.ConfigGroups);
            retVal.AddRange(OpcUaSettingsViewModel.ConfigGroups);

            return retVal;
        }

        //Overallstate about Changes.
        public override bool HasChanges
        {
            get
            {
                // This is true when either view model or the profile itself reports a change.
                return OpcSecuritySettingsViewModel.HasChanges || OpcUaSettingsViewModel.HasChanges || InnerChange;
            }
        }

        //Holds the seletected group.
        public override ProfileConfigGroup SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }

        //Creates new config.
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            // New configs are not yet stamped with a profile name or version; that happens only in
            // WriteToContainer.
            return new AbstractServiceConfig("OPCService");
        }

        //Read Container Blocks to ViewModel.
        public override void ReadFromContainer(IDeviceConfig config)
        {
            AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;
            // Other config types are skipped, but the profile's own change flag is still cleared.
            if (null != serviceConfig)
            {
                OpcSecuritySettingsViewModel.ReadFromContainer(serviceConfig.ConfigContainer);
                OpcUaSettingsViewModel.ReadFromContainer(serviceConfig.ConfigContainer);
            }

            InnerChange = false;
        }

        private bool InnerChange
        {
            get { return _innerChange; }
            set
            {
                _innerChange = value;
                // HasChanges depends on this flag, so both notifications are raised for bindings.
                RaisePropertyChanged("InnerChange");
                RaisePropertyChanged("HasChanges");
            }
        }

        public override void SetHasChanges()
        {
            InnerChange = true;
        }

        //Writes changed Config to the BlockContainer.
        public override void WriteToContainer(IDeviceConfig config)
        {
            AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;

            if (null == serviceConfig)
            {
                // A config of another type is left untouched and nothing is written.
                return;
            }

            serviceConfig.ConfigBson.SetElement("Info.Profile.Name", OPCProfileName);
            // The version must stay "0.0" to pass the factory's check in CreateFromConfig.
            serviceConfig.ConfigBson.SetElement("Info.Profile.Version", "0.0");

            OpcSecuritySettingsViewModel.WriteToContainer(serviceConfig.ConfigContainer);
            OpcUaSettingsViewModel.WriteToContainer(serviceConfig.ConfigContainer);

            WriteServiceInfos(serviceConfig.ConfigBson);
            ServiceMetadataHelper.WriteServiceHeader(serviceConfig.ConfigBson, "lblOpcService", config.LastChangeDate, config.LastChangeBy);
        }

        private void WriteServiceInfos(BsonDocument bson)
        {
            // This writes metadata for one status column, under the widgets of the first GUI
            // channel.
            string channelgui = "UI.GUI.Channels.1.Widgets";

            string opc = string.Empty;

            // COPU, Service Control, Opc
            ServiceInfoConst info = new ServiceInfoConst();

            bson.SetElement($"UI.GUI.Channels.1.Name.TT", "lblStates");
            opc = channelgui + ".OpcUASrv"; //1st column
            // All three data sources read the same com card status block address; this one shows
            // the connection count.
            BlockDataSource opcConnectionCount = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._OpcUAServiceInfo._ConnectionCount);
            // The style and service sources test the same service flags field, against the
            // Service_Active and Service_Connected masks respectively.
            BlockDataSource opcStyle = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._OpcUAServiceInfo._Service_Flags, 2, (uint)info.Service_Active);
            BlockDataSource opcService = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(new BlockAddress(4, 1, 0), s => s._OpcUAServiceInfo._Service_Flags, 2, (uint)info.Service_Connected);
            ServiceMetadataHelper.WriteServiceInfo(bson, opc, "lblOPCUAService", GuiWidgetOrder.COMCARD_OPC_UA, opcConnectionCount, opcStyle, opcService, "Fields");
        }

        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change in either view model re-raises HasChanges, not only a change to
            // its HasChanges property.
            RaisePropertyChanged("HasChanges");
        }

        private void InitSubparts()
        {
            _opcSecuritySettingsViewModel = new Dixon6OPCSettingsViewModel();
            _opcUaSettingsViewModel = new OPCServiceSettingsViewModel();
            // Only the OPC UA view model gets a back reference to the profile.
            _opcUaSettingsViewModel.Profile = this;
            // These handlers are attached once here and are not detached anywhere in this class.
            OpcSecuritySettingsViewModel.PropertyChanged += HasChanges_PropertyChanged;
            OpcUaSettingsViewModel.PropertyChanged += HasChanges_PropertyChanged;
        }

        public Dixon6OPCSettingsViewModel OpcSecuritySettingsViewModel
        {
            get { return _opcSecuritySettingsViewModel; }
        }

        public OPCServiceSettingsViewModel OpcUaSettingsViewModel
        {
            get { return _opcUaSettingsViewModel; }
        }
    }
}
