/*
 * Edits and serializes the audit-log service configuration. A profile wraps one syslog settings
 * section and writes its name and version under Info.Profile in the service BSON, checking them
 * again on read. On write it also emits GUI status widgets and warning notifications, which are
 * bound to block data sources over device status blocks. ReadFromContainer validates the metadata
 * before the section reads the container. WriteToContainer writes the metadata, the section
 * settings, the UI descriptions and the standard service header, in that order. A profile-level
 * flag and the section's own HasChanges together form HasChanges, and every section property
 * change is re-raised as HasChanges.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DravaRia.Profile;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using RalveZo;
using SyvaTec.Services.AuditLogService.Profile.Groups;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Properties;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using PelraVia.GeneratedCode;

namespace SyvaTec.Services.AuditLogService.Profile
{
    internal class AuditLogServiceProfile : AbstractConfigProfile
    {
        /// <summary>
        /// The name and version constants are written on every write, required on every read, and
        /// compared by the factory to pick this profile.
        /// </summary>
        public const string PROFILE_VERSION_0_0 = "0.0";
        public const string PROFILE_NAME = "AuditLogServiceProfile";

        /// <summary>
        /// Profile-level dirty flag, kept apart from the section's own tracking; SetHasChanges sets
        /// it and each ReadFromContainer clears it.
        /// </summary>
        private bool _innerChange;
        private ProfileConfigGroup _selectedGroup;

        public AuditLogServiceProfile()
        {
            InitSubparts();
        }

        /// <summary>
        /// True if the profile flag is set or the syslog section reports changes; the section
        /// always exists because the constructor runs InitSubparts.
        /// </summary>
        public override bool HasChanges => InnerChanges || SyslogSettingsSectionViewModel.HasChanges;

        private bool InnerChanges
        {
            get => _innerChange;
            // Raises HasChanges as well, because HasChanges is computed and bindings to it would
            // not refresh otherwise.
            set
            {
                _innerChange = value;
                RaisePropertyChanged(nameof(InnerChanges));
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            // Default service config named AuditLogService, with its container index set to 6 in
            // the initializer; the profile's values are filled in by WriteToContainer.
            return new AbstractServiceConfig("AuditLogService")
            { ConfigContainer = { Index = 6 } };
        }

        private void ReadMetaDataFromContainer(AbstractServiceConfig config)
        {
            // A missing key falls back to "error", which can never equal the constant name or
            // version. An absent entry therefore throws the same ProfileConstandException as a
            // wrong one, carrying the key path.
            if (config.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Name", "error") != ProfileName)
                throw new ProfileConstandException("Info.Profile.Name");
            if (config.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Version", "error") != ProfileVersion)
                throw new ProfileConstandException("Info.Profile.Version");
        }

        public override void ReadFromContainer(IDeviceConfig config)
        {
            // Configs of any other type are ignored, but InnerChanges is still cleared below.
            if (config is AbstractServiceConfig c)
            {
                // The metadata is checked first, so a config from another profile or version
                // throws before the section reads any blocks.
                ReadMetaDataFromContainer(c);

                SyslogSettingsSectionViewModel.ReadFromContainer(c.ConfigContainer);
            }

            // Reading sets a clean baseline for the profile-level flag.
            InnerChanges = false;
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            // Any other config type is skipped and nothing is written.
            if (!(config is AbstractServiceConfig c)) return;

            c.ConfigBson.SetElement("Info.Profile.Name", ProfileName);
            c.ConfigBson.SetElement("Info.Profile.Version", ProfileVersion);

            SyslogSettingsSectionViewModel.WriteToContainer(c.ConfigContainer);
            // WriteServiceInfos is static and uses only the BSON, so the UI descriptions do not
            // depend on the configured values.
            WriteServiceInfos(c.ConfigBson);

            // The header gets the lblAuditLog label, carries over the config's last-change date
            // and author, and stamps this assembly's informational version.
            ServiceMetadataHelper.WriteStandardServiceHeader(
                c.ConfigBson,
                "lblAuditLog",
                null,
                lastChange: config.LastChangeDate,
                lastChangeBy: config.LastChangeBy,
                configVersion: new MyAssemblyInfo().InformationalVersion);
        }

        public override void SetHasChanges()
        {
            // Lets outside code mark the profile dirty; the next ReadFromContainer clears the flag
            // again.
            InnerChanges = true;
        }

        public override string ProfileVersion => PROFILE_VERSION_0_0;

        public override string ProfileName => PROFILE_NAME;

        public override ProfileConfigGroup SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged(nameof(SelectedGroup));
            }
        }

        /// <summary>
        /// Called only from the constructor, so both view models exist before any read, write or
        /// HasChanges access.
        /// </summary>
        private void InitSubparts()
        {
            SyslogSettingsLan1ViewModel = new SyslogSettingsViewModel();
            // The section holds a single settings view model, for LAN1, and it supplies the groups
            // returned by CreateInitialConfigGroups.
            SyslogSettingsSectionViewModel = new ConfigSectionViewModel("lblSyslog",
                new List<IConfigViewModel> { SyslogSettingsLan1ViewModel }, "SyvaTec", new WendyGroupSummary());
            // Every property change on the section, whichever property it names, is forwarded as a
            // HasChanges change of the profile.
            SyslogSettingsSectionViewModel.PropertyChanged += HasChanges_PropertyChanged;
        }

        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            RaisePropertyChanged(nameof(HasChanges));
        }

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            var result = new List<ProfileConfigGroup>();

            // The profile adds no groups of its own.
            result.AddRange(SyslogSettingsSectionViewModel.ConfigGroups);

            return result;
        }

        public ConfigSectionViewModel SyslogSettingsSectionViewModel { get; private set; }

        public SyslogSettingsViewModel SyslogSettingsLan1ViewModel { get; private set; }

        /// <summary>
        /// Builds block data sources over two device status blocks, then describes two GUI channels
        /// and two warning notifications in the BSON. Channel 1 shows only the storage OK source.
        /// Channel 2 shows the syslog enabled source and the combined source. The storage enabled
        /// and syslog OK sources feed only the notifications.
        /// </summary>
        internal static void WriteServiceInfos(BsonDocument bson)
        {
            // Single bits of the syslog status byte: bit 0 (mask 1) is the enabled flag, bit 1 (mask
            // 2) the OK flag.
            var syslogSysEnabledBDS = BlockDataSourceHelper
                .CreateBlockDataSource<SyslogSystemStatus, byte>(
                    TelterenComCardAddress.SyslogSystemStatus,
                    status => status._States,
                    len: 1,
                    bitMask: 1);
            var syslogSysOkBDS = BlockDataSourceHelper
                .CreateBlockDataSource<SyslogSystemStatus, byte>(
                    TelterenComCardAddress.SyslogSystemStatus,
                    status => status._States,
                    len: 1,
                    bitMask: 2);
            // Reads the same syslog status byte, but without a len argument and with a ushort mask
            // of 1; it feeds the enum-colored server connection field.
            var syslogSysCombinedBDS = BlockDataSourceHelper
                .CreateBlockDataSource<SyslogSystemStatus, byte>(
                    TelterenComCardAddress.SyslogSystemStatus,
                    status => status._States,
                    bitMask: (ushort)1);

            // The storage sources use the flash status byte with the same masks, 1 and 2, as the
            // syslog pair.
            var syslogStorageEnabledBDS = BlockDataSourceHelper
                .CreateBlockDataSource<SyslogFlashSystemStatus, byte>(
                    TelterenComCardAddress.FlashSystemStatus,
                    status => status._FlashStorageWorkingStatus,
                    len: 1,
                    bitMask: 1);
            var syslogStorageOkBDS = BlockDataSourceHelper
                .CreateBlockDataSource<SyslogFlashSystemStatus, byte>(
                    TelterenComCardAddress.FlashSystemStatus,
                    status => status._FlashStorageWorkingStatus,
                    len: 1,
                    bitMask: 2);

            // Widgets are grouped per GUI channel: channel 1 for general states and channel 2 for
            // LAN1. Each channel's name label is set next to its widget.
            var auditGuiPool = "UI.GUI.Channels.1.Widgets";
            var syslogGuiPool = "UI.GUI.Channels.2.Widgets";

            bson.SetElement("UI.GUI.Channels.1.Name.TT", "lblGeneralStates");
            var prefix = auditGuiPool + ".StorageState";
            WriteAuditLogStorageWidget(bson, prefix, GuiWidgetOrder.COMCARDPRO_SYSLOG_STATES, syslogStorageOkBDS);

            bson.SetElement("UI.GUI.Channels.2.Name.TT", "lblLan1");
            prefix = syslogGuiPool + ".SyslogState";
            WriteAuditLogSyslogWidget(bson, prefix, GuiWidgetOrder.COMCARDPRO_SYSLOG_CLIENT, syslogSysEnabledBDS, syslogSysCombinedBDS);

            AddNotifications(bson,
                syslogSysEnabledBDS, syslogSysOkBDS,
                syslogStorageEnabledBDS, syslogStorageOkBDS);
        }

        /// <summary>
        /// Writes a two-field widget. Field 1 shows the enabled source: state 1 is driven by that
        /// source and shown Blue, while state 2 has the literal true as its condition and is shown
        /// Gray. Field 2 shows the combined source as an enum, mapping 0 and 2 to Gray, 1 to
        /// Warning and 3 to Ok. The .DS suffix holds a block data source, .C a literal value and
        /// .TT a label key.
        /// </summary>
        private static void WriteAuditLogSyslogWidget(BsonDocument bson, string prefix, GuiWidgetOrder widgetOrder,
            BlockDataSource enabledBDS,
            BlockDataSource syslogCombinedBDS)
        {
            UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, prefix, 1, widgetOrder, "lblSyslog");

            var field = "1";
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblEnabled");

            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".DS", enabledBDS);

            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(field, 1) + ".DS", enabledBDS);
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(field, 1) + ".C", "Blue");
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(field, 2) + ".C", true);
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(field, 2) + ".C", "Gray");

            field = "2";
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT",
                "lblServerConnection");

            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".DS", syslogCombinedBDS);

            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(field, 0) + ".C", 0);
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(field, 0) + ".C",
                "Gray");
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(field, 1) + ".C", 1);
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(field, 1) + ".C",
                "Warning");
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(field, 2) + ".C", 2);
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(field, 2) + ".C",
                "Gray");
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(field, 3) + ".C", 3);
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(field, 3) + ".C",
                "Ok");
        }

        /// <summary>
        /// Single-field widget labelled lblOK. State 1 is driven by the storage OK source and shown
        /// as Ok; state 2 has the literal true as its condition and is shown as Warning.
        /// </summary>
        private static void WriteAuditLogStorageWidget(BsonDocument bson, string prefix, GuiWidgetOrder widgetOrder,
            BlockDataSource localStorageOkBDS)
        {
            UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, prefix, 1, widgetOrder, "lblAuditLogStorage");
            var field = "1";
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblOK");
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(field, 1) + ".DS",
                localStorageOkBDS);
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(field, 1) + ".C", "Ok");
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(field, 2) + ".C", true);
            bson.SetElement(prefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(field, 2) + ".C", "Warning");
        }

        /// <summary>
        /// Each warning is written only if both its enabled and OK sources are non-null. For state
        /// 1, DS is the OK source, DS2 the enabled source, IS1 and LF are fixed at true and 1, and
        /// the Text entry gives the message label.
        /// </summary>
        private static void AddNotifications(BsonDocument bson,
            BlockDataSource syslogEnabledBDS, BlockDataSource syslogOkBDS,
            BlockDataSource localStorageEnabledBDS, BlockDataSource localStorageOkBDS)
        {
            var prefix = "UI.GUI.Notification.Warning.{0}.State.{1}.State";
            string notify, statePath;
            if (syslogEnabledBDS != null && syslogOkBDS != null)
            {
                notify = "SyslogError";
                // For SyslogError this yields
                // UI.GUI.Notification.Warning.SyslogError.State.1.State.
                statePath = string.Format(prefix, notify, 1);
                bson.SetElement(statePath + ".DS", syslogOkBDS);
                bson.SetElement(statePath + ".IS1", true);
                bson.SetElement(statePath + ".DS2", syslogEnabledBDS);
                bson.SetElement(statePath + ".LF", (byte)1);
                bson.SetElement(string.Format("UI.GUI.Notification.Warning.{0}.Text", notify) + ".TT",
                    "lblConnectionToSyslogServerError");
            }

            if (localStorageEnabledBDS != null && localStorageOkBDS != null)
            {
                notify = "LocalStorageError";
                // Same layout as the syslog warning, stored under LocalStorageError.
                statePath = string.Format(prefix, notify, 1);
                bson.SetElement(statePath + ".DS", localStorageOkBDS);
                bson.SetElement(statePath + ".IS1", true);
                bson.SetElement(statePath + ".DS2", localStorageEnabledBDS);
                bson.SetElement(statePath + ".LF", (byte)1);
                bson.SetElement(string.Format("UI.GUI.Notification.Warning.{0}.Text", notify) + ".TT",
                    "lblFlashErrorResetToFactoryDefault");
            }
        }
    }
}
