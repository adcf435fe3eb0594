/*
 * Holds the editable configuration of an SNTP client service and converts it to and from an
 * AbstractServiceConfig. Reading checks the stored profile name and version, then passes the
 * config container to SNTPSettingsViewModel. Writing stamps name and version, lets the view model
 * write its settings, and then adds UI metadata for two field widgets bound to device status
 * blocks. HasChanges combines the view model's own flag with a local InnerChange flag, and every
 * property change of the view model is re-raised as HasChanges. The view model is created in the
 * constructor and gets its Profile back-reference once a non-null EditorDeviceContext is set.
 */
using System;
using System.Collections.Generic;
using CommonDeviceInterface.Profile;
using SeldaRen.Services.SNTPService.Profile.Groups;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using System.Collections;
using System.ComponentModel;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using DeviceUtilityConfigureModule.Helper;
using CommonServiceLocator;
using DravaRia.AtgCommunication;
using GenericUIModule.WidgetDescription;
using PelraVia.GeneratedCode;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using RalveZo;
using ByteSerializer;

namespace SyvaTec.Services.SNTPService.Profile
{
    public class SNTPServiceProfile : AbstractConfigProfile
    {
        public SNTPServiceProfile()
            : base()
        {
            // Must run here because CreateInitialConfigGroups, HasChanges and both container
            // methods dereference SNTPSettingsViewModel, which stays null until InitSubparts
            // assigns it.
            InitSubparts();
        }

        /// <summary>
        /// The groups come only from the view model; they are copied into a new list, so callers
        /// adding to the result do not change the view model's own collection.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            List<ProfileConfigGroup> ret = new List<ProfileConfigGroup>();
            
            ret.AddRange(SNTPSettingsViewModel.ConfigGroups);

            return ret;
        }

        public override bool HasChanges
        {
            // True when the view model reports edits, or when SetHasChanges was called after the
            // last ReadFromContainer.
            get { return SNTPSettingsViewModel.HasChanges || InnerChange; }
        }

        ProfileConfigGroup _selectedGroup;

        public override ProfileConfigGroup SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                _selectedGroup = value;
                // Notifies on every set, even when the same group is assigned again.
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public override CommonDeviceInterfaces.Device.IDeviceConfig CreateNewDefaultConfig()
        {
            // Produces a fresh AbstractServiceConfig for the service identified by this string;
            // name and version are only stamped later, by WriteToContainer.
            return new AbstractServiceConfig("TelterenSNTPServiceImpl");
        }
        
        public override void ReadFromContainer(CommonDeviceInterfaces.Device.IDeviceConfig config)
        {
            // Configs of any other type are ignored but still clear InnerChange. For an
            // AbstractServiceConfig the metadata check runs before the view model is touched, so a
            // mismatch throws and leaves both the view model and InnerChange unchanged.
            if (config is AbstractServiceConfig)
            {
                ReadMetaDataFromContainer(config as AbstractServiceConfig);
                SNTPSettingsViewModel.ReadFromContainer((config as AbstractServiceConfig).ConfigContainer);
            }

            InnerChange = false;
        }

        private void ReadMetaDataFromContainer(AbstractServiceConfig config)
        {
            // A missing entry falls back to "error", which never equals
            // "TelterenSNTPServiceProfile" or "0.0", so a config without these entries throws
            // ProfileConstandException naming the path that failed.
            if (config.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Name", "error") != ProfileName)
            {
                throw new ProfileConstandException("Info.Profile.Name");
            }
            if (config.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Version", "error") != ProfileVersion)
            {
                throw new ProfileConstandException("Info.Profile.Version");
            }
        }

        bool _innerChange;
        /// <summary>
        /// The setter also raises HasChanges, because HasChanges reads this flag and bindings on it
        /// would otherwise go stale.
        /// </summary>
        private bool InnerChange
        {
            get { return _innerChange; }
            set
            {
                _innerChange = value;
                RaisePropertyChanged("InnerChange");
                RaisePropertyChanged("HasChanges");
            }
        }

        public override void SetHasChanges()
        {
            // Marks the profile dirty independently of the view model; only ReadFromContainer
            // clears the flag again.
            InnerChange = true;
        }

        public override void WriteToContainer(CommonDeviceInterfaces.Device.IDeviceConfig config)
        {
            // Steps run in order: name and version first, then the view model writes its settings
            // into ConfigContainer, then widget metadata and the standard header go into
            // ConfigBson. Other config types are ignored, and InnerChange is not cleared here.
            if (config is AbstractServiceConfig)
            {
                var serviceConfig = config as AbstractServiceConfig;
                serviceConfig.ConfigBson.SetElement("Info.Profile.Name", ProfileName);
                serviceConfig.ConfigBson.SetElement("Info.Profile.Version", ProfileVersion);
                SNTPSettingsViewModel.WriteToContainer(serviceConfig.ConfigContainer);
                WriteServiceInfos(serviceConfig.ConfigBson);
                // The trailing "UI." argument matches the "UI." root of every path written by
                // WriteServiceInfos.
                ServiceMetadataHelper.WriteStandardServiceHeader(serviceConfig.ConfigBson, "lblSNTPClient", null, config.LastChangeDate, config.LastChangeBy, new CommonUIInterface.Properties.MyAssemblyInfo().InformationalVersion, false, "UI.");
            }
        }

        /// <summary>
        /// Writes the channel 1 label and two widgets under UI.GUI.Channels.1. Both widgets get the
        /// same GuiWidgetOrder, COMCARD_SNTP; their priorities differ, NORMAL for the status widget
        /// and BELOW_NORMAL for the time widget.
        /// </summary>
        private static void WriteServiceInfos(BsonParser.BsonDocument bson)
        {
            string tmpBasePath = "UI.GUI.Channels.1.Name.TT";
            bson.SetElement(tmpBasePath, "lblLan1");
            WriteSntpClientWidget(bson, "UI.GUI.Channels.1.Widgets.SNTPClient", "lblSNTPClient", GenericUIModule.WidgetDescription.GuiWidgetOrder.COMCARD_SNTP);
            WriteTimesWidgets(bson, "UI.GUI.Channels.1.Widgets.SNTPClientSrv3", "lblSNTPTimeInfo", GenericUIModule.WidgetDescription.GuiWidgetOrder.COMCARD_SNTP);

        }

        /// <summary>
        /// Describes a "Fields" widget, version 1, with two fields read from the _StatusFlags
        /// member of the SntpStatus block. In each field, state 1 has a data source that tests one
        /// flag bit and state 2 has the constant true as its source. Only field 1 also shows a
        /// value.
        /// </summary>
        public static void WriteSntpClientWidget(BsonParser.BsonDocument bson, string serviceDataPath, string name, GuiWidgetOrder widgetOrder)
        {           
            SNTPStatusConst sntpStatusConst = new SNTPStatusConst();

            bson.SetElement(serviceDataPath + ".UIType.Name.C", "Fields");
            bson.SetElement(serviceDataPath + ".UIType.Version.C", 1);

            bson.SetElement(serviceDataPath + ".UIPriority.C", (int)GuiWidgetImportance.NORMAL);
            bson.SetElement(serviceDataPath + ".UIOrder.C", (int)widgetOrder);

            bson.SetElement(serviceDataPath + ".Name.TT", name);
            {
                // Reads _StatusFlags of SNTPStatus as ushort from SntpStatus with the literal 2
                // and the _SNTP_ENABLED mask from SNTPStatusConst; this one source feeds both the
                // displayed value and state 1.
                BlockDataSource blockSource = BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(TelterenComCardAddress.SntpStatus, s=>s._StatusFlags, (ushort)2, (uint)sntpStatusConst._SNTP_ENABLED);
                string tmpFieldId = "1";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(tmpFieldId) + ".TT", "lblEnabled");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".DS", blockSource);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(tmpFieldId, 1) + ".DS", blockSource);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(tmpFieldId, 1) + ".C", "Blue");

                // State 2 gets a constant (".C") instead of a data source (".DS").
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(tmpFieldId, 2) + ".C", true);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(tmpFieldId, 2) + ".C", "Gray");

            }
            {
                string tmpFieldId = "2";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(tmpFieldId) + ".TT", "lblSNTPUpdateError");
                // Same block and member as field 1, but masked with _SNTP_UPDATE_ERROR; this field
                // has a label and the states "Warning" and "Ok", but no value entry.
                BlockDataSource blockSource = BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(TelterenComCardAddress.SntpStatus, s => s._StatusFlags, (ushort)2, (uint)sntpStatusConst._SNTP_UPDATE_ERROR);
                
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(tmpFieldId, 1) + ".DS", blockSource);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(tmpFieldId, 1) + ".C", "Warning");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(tmpFieldId, 2) + ".C", true);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(tmpFieldId, 2) + ".C", "Ok");
            }

        }

        /// <summary>
        /// Builds a second "Fields" widget with four read-only fields: two read the last server
        /// time from SntpStatus._LatestServerTime and two read the device clock from
        /// Lan1Status._CurrentTime. Each source is created once and bound to two fields. The two
        /// fields of a pair differ only in label and in the FIELD_DATE_TYPE constant, "Time" or
        /// "Date".
        /// </summary>
        private static void WriteTimesWidgets(BsonParser.BsonDocument bson, string serviceDataPath, string name, GuiWidgetOrder widgetOrder)
        {
            var sourceTime = BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, Time>(TelterenComCardAddress.SntpStatus, s=>s._LatestServerTime, (ushort)12);
            // The clock comes from a different block and struct, ComCardProStatus at Lan1Status,
            // but uses the same literal 12 as the server time.
            var sourceClock = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, Time>(TelterenComCardAddress.Lan1Status, s => s._CurrentTime, (ushort)12);
            
            bson.SetElement(serviceDataPath + ".UIType.Name.C", "Fields");
            bson.SetElement(serviceDataPath + ".UIType.Version.C", 1);

            bson.SetElement(serviceDataPath + ".UIPriority.C", (int)GuiWidgetImportance.BELOW_NORMAL);
            bson.SetElement(serviceDataPath + ".UIOrder.C", (int)widgetOrder);

            bson.SetElement(serviceDataPath + ".Name.TT", name);
            {
                string tmpFieldId = "1";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(tmpFieldId) + ".TT", "lblLastUpdateTime");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".DS", sourceTime);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".U", "unit_none");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_DATE_TYPE(tmpFieldId) + ".C", "Time");
            }
            {
                string tmpFieldId = "2";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(tmpFieldId) + ".TT", "lblLastUpdateDate");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".DS", sourceTime);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".U", "unit_none");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_DATE_TYPE(tmpFieldId) + ".C", "Date");
            }
            {
                string tmpFieldId = "3";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(tmpFieldId) + ".TT", "lblCurrentTime");                
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".DS", sourceClock);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".U", "unit_none");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_DATE_TYPE(tmpFieldId) + ".C", "Time");
            }
            {
                string tmpFieldId = "4";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(tmpFieldId) + ".TT", "lblCurrentDate");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".DS", sourceClock);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(tmpFieldId) + ".U", "unit_none");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_DATE_TYPE(tmpFieldId) + ".C", "Date");
            }
        }

        #region SubParts
        /// <summary>
        /// Only this method assigns _sntpSettingsViewModel, and both subscriptions stay in place
        /// for the lifetime of the profile.
        /// </summary>
        private void InitSubparts()
        {
            _sntpSettingsViewModel = new SNTPSettingsViewModel();
                                  
            // Reacts to any property name from the view model, not just HasChanges, and forwards
            // it as HasChanges.
            SNTPSettingsViewModel.PropertyChanged +=new PropertyChangedEventHandler(HasChanges_PropertyChanged);
            this.PropertyChanged += SNTPServiceProfile_PropertyChanged;
        }

        private void SNTPServiceProfile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Links the view model back to this profile only after a non-null EditorDeviceContext
            // is set; setting the context back to null keeps the earlier link.
            if ("EditorDeviceContext".Equals(e.PropertyName))
            {
                if (EditorDeviceContext != null)
                {
                    SNTPSettingsViewModel.Profile = this;
                }
            }
        }

        void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged("HasChanges");
        }

        public SNTPSettingsViewModel SNTPSettingsViewModel
        {
            get
            {
                return _sntpSettingsViewModel;
            }
        }

        private SNTPSettingsViewModel _sntpSettingsViewModel;
        #endregion
                
        /// <summary>
        /// These constants are returned by ProfileName and ProfileVersion, stamped by
        /// WriteToContainer, and required by both ReadMetaDataFromContainer and the factory.
        /// </summary>
        public const string PROFILE_VERSION_0_0 = "0.0";
        public const string PROFILE_NAME = "TelterenSNTPServiceProfile";

        /// <summary>
        /// The same widget paths that WriteServiceInfos writes, but without its leading "UI."
        /// segment.
        /// </summary>
        public const string SNTP_WIDGET_BASE_PATH = "GUI.Channels.1.Widgets.SNTPClient";
        public const string SNTP_WIDGET_SRV3_BASE_PATH = "GUI.Channels.1.Widgets.SNTPClientSrv3";

       
        public override string    ProfileName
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
    }
}
