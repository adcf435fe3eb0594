/*
 * Profile for the web server service that wraps one settings view model. Reading checks that the
 * configuration's BSON names this profile and version before handing its container to the view
 * model; writing stamps name and version, lets the view model fill its block, then adds UI
 * metadata. HasChanges combines a flag set through SetHasChanges with the view model's own flag.
 */
using System;
using System.Collections.Generic;
using BsonParser;
using CommonDeviceInterface.Profile;
using DeviceUtilityConfigureModule.Helper;
using PelraVia.GeneratedCode;
using SyvaTec.Services.WebServerService.Profile.Groups;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using Newtonsoft.Json;
using RalveZo;
using CommonUIInterface.Properties;
using CommonDeviceInterfaces.Device;

namespace SyvaTec.Services.WebServerService.Profile
{
    public class WebServerServiceProfile : AbstractConfigProfile
    {
        /// <summary>
        /// These paths and the name and version constants are the values
        /// WebServerServiceProfileFactory compares in CreateFromConfig, so changing only one side
        /// makes it return null for stored configurations.
        /// </summary>
        private const string BsonNamePath = "Info.Profile.Name";
        private const string BsonVersionPath = "Info.Profile.Version";
        public const string PROFILE_VERSION_0_0 = "0.0";
        public const string PROFILE_NAME = "TelterenWebServerServiceProfile";
        private const int WebServerWidgetOrder = 400;

        private WebServerSettingsViewModel _webServerSettingsViewModel;

        private bool _hasChanges;

        /// <summary>
        /// InitSubparts must run first because CreateInitialConfigGroups reads the view model's
        /// ConfigGroups.
        /// </summary>
        public WebServerServiceProfile()
        {
            InitSubparts();
            CreateInitialConfigGroups();
        }

        public override string ProfileVersion =>
            PROFILE_VERSION_0_0;

        public override string ProfileName => PROFILE_NAME;

        public WebServerSettingsViewModel WebServerSettingsViewModel => _webServerSettingsViewModel;

        public override bool HasChanges => _hasChanges || (_webServerSettingsViewModel?.HasChanges ?? false);

        private void InitSubparts()
        {
            // lblLan1 is the tab label key handed to the settings group; assigning Profile lets
            // the view model follow this profile's EditorDeviceContext.
            _webServerSettingsViewModel = new WebServerSettingsViewModel("lblLan1", TelterenComCardAddress.WebServerConfig)
            {
                Profile = this
            };

            // Every property change of the view model, not only HasChanges, is re-raised as
            // HasChanges so the combined value is read again.
            _webServerSettingsViewModel.PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            RaisePropertyChanged("HasChanges");
        }

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>();
            groups.AddRange(_webServerSettingsViewModel.ConfigGroups);
            return groups;
        }

        /// <summary>
        /// The flag stays set until ReadFromContainer clears it; WriteToContainer leaves it as it
        /// is.
        /// </summary>
        public override void SetHasChanges()
        {
            _hasChanges = true;
            RaisePropertyChanged("HasChanges");
        }

        private ProfileConfigGroup _selectedGroup;
        public override ProfileConfigGroup SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            return new AbstractServiceConfig("TelterenWebServerService");
        }

        public override void ReadFromContainer(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig dmConfig)
            {
                // A missing element falls back to error, which matches neither name nor version,
                // so reading throws; the name is checked before the version. A config that is not
                // an AbstractServiceConfig is ignored.
                if (dmConfig.ConfigBson.GetElementValueOrFallback(BsonNamePath, "error") != ProfileName)
                {
                    throw new ProfileConstandException(BsonNamePath);
                }

                if (dmConfig.ConfigBson.GetElementValueOrFallback(BsonVersionPath, "error") != ProfileVersion)
                {
                    throw new ProfileConstandException(BsonVersionPath);
                }

                _webServerSettingsViewModel.ReadFromContainer(dmConfig.ConfigContainer);
                _hasChanges = false;
            }
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            // Order: identity first, then the settings block, then channel and widget metadata,
            // then the standard header with the last change date, who made it and the assembly
            // version.
            if (config is AbstractServiceConfig dmConfig)
            {
                dmConfig.ConfigBson.SetElement(BsonNamePath, ProfileName);
                dmConfig.ConfigBson.SetElement(BsonVersionPath, ProfileVersion);

                _webServerSettingsViewModel.WriteToContainer(dmConfig.ConfigContainer);

                WriteServiceInfos(dmConfig.ConfigBson);
                ServiceMetadataHelper.WriteStandardServiceHeader(dmConfig.ConfigBson, "lblWebServer", null, config.LastChangeDate,
                    config.LastChangeBy, new MyAssemblyInfo().InformationalVersion, false, "UI.");
            }
        }

        /// <summary>
        /// Labels channel 1 and adds the web server widget at order 400, whose data source is built
        /// from the Service_Flags field in the Lan1Status block together with the Service_Active
        /// constant.
        /// </summary>
        private static void WriteServiceInfos(BsonDocument configBson)
        {
            configBson.SetElement("UI.GUI.Channels.1.Name.TT", "lblLan1");

            var srvInfoConst = new ServiceInfoConst();

            var serviceInfo = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper
                .CreateBlockDataSource<ComCardProStatus, ushort>(TelterenComCardAddress.Lan1Status,
                    static s => s._WebServerServiceInfo._Service_Flags,
                    (ushort)2, (uint)srvInfoConst.Service_Active);

            ServiceMetadataHelper.WriteServiceInfo(configBson, $"UI.GUI.Channels.1.Widgets.WebServerSrv", "lblWebServer",
                (GuiWidgetOrder)WebServerWidgetOrder, null, serviceInfo, null, "Fields");
        }
    }
}
