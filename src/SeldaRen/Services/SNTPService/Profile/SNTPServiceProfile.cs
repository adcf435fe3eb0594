/*
 * Connects an SNTP settings view model to a service config and writes the status widgets that a
 * generic UI shows for the service. ReadFromContainer loads the view model from the config
 * container and clears the local change flag. WriteToContainer stamps the profile name and
 * version, lets the view model write its settings, then adds widget metadata and the service
 * header to the BSON. HasChanges combines the view model's own flag with a private flag set
 * through SetHasChanges, and any property change on the view model re-raises HasChanges. The view
 * model is handed a back reference to this profile once EditorDeviceContext is set.
 */
using System.Collections.Generic;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.Config;
using SeldaRen.Services.SNTPService.Profile.Groups;

namespace SeldaRen.Services.SNTPService.Profile
{
    public class SNTPServiceProfile : AbstractConfigProfile
    {
        /// <summary>
        /// Written to Info.Profile.Version and compared exactly by
        /// SNTPServiceProfileFactory.CreateFromConfig, so changing it makes configs saved with the
        /// old value be rejected there.
        /// </summary>
        public const string PROFILE_VERSION_0_0 = "0.0";
        /// <summary>
        /// Written to Info.Profile.Name and matched exactly by the factory in the same way as the
        /// version.
        /// </summary>
        public const string PROFILE_NAME = "SNTPServiceProfile";

        ProfileConfigGroup _selectedGroup = null;

        /// <summary>
        /// Set by SetHasChanges and cleared by ReadFromContainer; it is ORed with the view model's
        /// HasChanges.
        /// </summary>
        private bool _innerChange = false;
        private SNTPSettingsViewModel _sntpSettingsViewModel;

        public SNTPServiceProfile()
        {
            // The view model is null until this runs, so every member that reaches
            // SNTPSettingsViewModel depends on the constructor having run it.
            InitSubparts();
        }

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();
            // All config groups come from the view model; the profile adds none of its own.
            configGroups.AddRange(SNTPSettingsViewModel.ConfigGroups);
            return configGroups;
        }

        #region Properties


        public override bool HasChanges
        {
            // True when either the view model reports edits or SetHasChanges was called since the
            // last read.
            get { return SNTPSettingsViewModel.HasChanges || InnerChange; }
        }
        public override ProfileConfigGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }
        #endregion

        #region ConfigProfile members

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            return new AbstractServiceConfig("SNTPServiceImpl");
        }
        public override void ReadFromContainer(IDeviceConfig config)
        {
            AbstractServiceConfig sc = config as AbstractServiceConfig;
            if (sc != null)
            {
                SNTPSettingsViewModel.ReadFromContainer(sc.ConfigContainer);
            }
             // Runs even when the config is not an AbstractServiceConfig, so the local flag is
             // cleared either way; the view model's own change state is not reset here.
             InnerChange = false;
        }
        private bool InnerChange
        {
            get { return _innerChange; }
            set
            {
                _innerChange = value;
                RaisePropertyChanged("InnerChange");
                // HasChanges is derived from this flag, so listeners must be told it may have
                // changed too.
                RaisePropertyChanged("HasChanges");
            }
        }
        public override void SetHasChanges()
        {
            InnerChange = true;
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            AbstractServiceConfig sc = config as AbstractServiceConfig;
            if (sc != null)
            {
                var container = sc.ConfigContainer;

                // Name and version are what the factory checks before it rebuilds a profile from
                // this config.
                sc.ConfigBson.SetElement("Info.Profile.Name", this.ProfileName);
                sc.ConfigBson.SetElement("Info.Profile.Version", this.ProfileVersion);

                SNTPSettingsViewModel.WriteToContainer(sc.ConfigContainer);
                WriteServiceInfos(sc.ConfigBson);
                // The service header goes under the "UI." prefix, next to the widget entries
                // written just before it.
                ServiceMetadataHelper.WriteServiceHeader(sc.ConfigBson, "lblSNTPClient", config.LastChangeDate, config.LastChangeBy, "UI.");

            }

        }

        private void WriteServiceInfos(BsonDocument bson)
        {
            // All three status widgets are placed under channel 1 of the GUI metadata.
            string uiPath = "UI.GUI.Channels.1.Widgets";

            string labelsPath = "UI.GUI.Channels.1.Name.TT";

            bson.SetElement(labelsPath, "lblStates");
            string serviceDataPath = "";

            SNTPStatusConst sntpStatusConst = new SNTPStatusConst();

            // The three flag sources read the same field from the same block address and differ
            // only in the flag constant taken from SNTPStatusConst.
            var SNTPStatus_ServiceActive_BDS = BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(new DravaRia.AtgCommunication.BlockAddress(4, 6, 0), s => s._StatusFlags, 2, sntpStatusConst._SNTP_ENABLED);
            var SNTPStatus_ServiceConnected_BDS = BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(new DravaRia.AtgCommunication.BlockAddress(4, 6, 0), s => s._StatusFlags, 2, sntpStatusConst._SNTP_SERVER_CONNECTED);
            var SNTPStatus_ServiceError_BDS = BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(new DravaRia.AtgCommunication.BlockAddress(4, 6, 0), s => s._StatusFlags, 2, sntpStatusConst._SNTP_UPDATE_ERROR);
            // Comes from the same block as the flags but reads the latest server time field as a
            // Time value.
            var SNTPStatus_LastUpdateTime_BDS = BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, Time>(new DravaRia.AtgCommunication.BlockAddress(4, 6, 0), s => s._LatestServerTime, 12);
			// Uses a different block address from the SNTP status sources, reading the card's
			// current time.
			var WendyComCardStatus_CurrentTime_BDS = BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, Time>(new DravaRia.AtgCommunication.BlockAddress(4, 1, 0), s => s._CurrentTime, 12);


			serviceDataPath = uiPath + ".SNTPClientSrv";
            // Each widget gets its own path suffix; both flag widgets receive order COMCARD_SNTP +
            // 10 and the field widget + 20.
            addServiceBDS(bson, serviceDataPath, "lblSNTPClient", GuiWidgetOrder.COMCARD_SNTP, SNTPStatus_ServiceActive_BDS, SNTPStatus_ServiceConnected_BDS);
            serviceDataPath = uiPath + ".SNTPClientSrv2";
            addErrorBDS(bson, serviceDataPath, "lblSNTPState", GuiWidgetOrder.COMCARD_SNTP, SNTPStatus_ServiceError_BDS);
            serviceDataPath = uiPath + ".SNTPClientSrv3";
            addFieldWidgets(bson, serviceDataPath, "lblSNTPTimeInfo", GuiWidgetOrder.COMCARD_SNTP, SNTPStatus_LastUpdateTime_BDS, WendyComCardStatus_CurrentTime_BDS);
        }

        private void addServiceBDS(BsonDocument bson, string serviceDataPath, string name, GuiWidgetOrder widgetOrder, BlockDataSource ActiveBDS, BlockDataSource ConnectedBDS)
        {
            // Writes the widget header as a Flags widget with priority 1 before any flag entries.
            AddGlobalWidget(bson, serviceDataPath, "Flags", 1, (int)widgetOrder + 10, name, 1);
            if (ActiveBDS != null)
            {
                // Flag indexes 1 and 2 sit inside this widget; the FLAG_ORDER values 10 and 20
                // place Enabled before Connected.
                string WidgetIndex = ("1");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(WidgetIndex) + ".TT", "lblEnabled");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(WidgetIndex) + ".DS", ActiveBDS);
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(WidgetIndex) + ".C", "Gray");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(WidgetIndex) + ".C", "Blue");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_ORDER(WidgetIndex) + ".C", 10);
            }
            // A null source leaves that flag out, while the widget header has already been
            // written.
            if (ConnectedBDS != null)
            {
                string WidgetIndex = ("2");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(WidgetIndex) + ".TT", "lblConnected");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(WidgetIndex) + ".DS", ConnectedBDS);
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(WidgetIndex) + ".C", "Gray");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(WidgetIndex) + ".C", "Blue");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_ORDER(WidgetIndex) + ".C", 20);
            }
        }

        private void addErrorBDS(BsonDocument bson, string serviceDataPath, string name, GuiWidgetOrder widgetOrder, BlockDataSource errorBDS)
        {
            AddGlobalWidget(bson, serviceDataPath, "Flags", 1, (int)widgetOrder + 10, name, 1);
            // With a null source the Flags widget header is still written but holds no flag.
            if (errorBDS != null)
            {
                // Index 3 lives under a separate widget path from indexes 1 and 2, so it does not
                // collide with them.
                string WidgetIndex = ("3");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(WidgetIndex) + ".TT", "lblSNTPUpdateError");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(WidgetIndex) + ".DS", errorBDS);
                // The colors use "Ok" for the unset state and "ChNotOk" for the set one, because a
                // set flag here signals an update error.
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(WidgetIndex) + ".C", "Ok");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(WidgetIndex) + ".C", "ChNotOk");
                bson.SetElement(serviceDataPath + UIMetaDataFlagsWidgetPaths.FLAG_ORDER(WidgetIndex) + ".C", 10);
            }
        }

		private void addFieldWidgets(BsonDocument bson, string serviceDataPath, string name, GuiWidgetOrder widgetOrder, BlockDataSource lastUpdateTimeBDS, BlockDataSource currentTimeBDS)
		{
			// Written as a Fields widget with priority 2 and order COMCARD_SNTP + 20, so it
			// follows the flag widgets.
			AddGlobalWidget(bson, serviceDataPath, "Fields", 1, (int)widgetOrder + 20, name, 2);

            // Each time source is bound to two fields, one shown as Time and one as Date; unlike
            // the flag helpers, there is no null check on the sources.
            bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblLastUpdateTime");
            bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", lastUpdateTimeBDS);
            bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".U", "unit_none");
            bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_DATE_TYPE("1") + ".C", "Time");

            bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblLastUpdateDate");
            bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", lastUpdateTimeBDS);
            bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".U", "unit_none");
            bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_DATE_TYPE("2") + ".C", "Date");

			bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblCurrentTime");
			bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", currentTimeBDS);
			bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".U", "unit_none");
			bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_DATE_TYPE("3") + ".C", "Time");

			bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT", "lblCurrentDate");
			bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS", currentTimeBDS);
			bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".U", "unit_none");
			bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_DATE_TYPE("4") + ".C", "Date");
		}

		/// <summary>
		/// Sets the common header keys that every widget path needs; callers pass the widget kind,
		/// version, order, label and priority.
		/// </summary>
		private void AddGlobalWidget(BsonDocument bson, string prefix, string type, int version, int order, string widgetName, int prio = 1)
        {
            bson.SetElement(prefix + ".UIType.Name.C", type);
            bson.SetElement(prefix + ".UIType.Version.C", version);
            bson.SetElement(prefix + ".UIPriority.C", prio);
            bson.SetElement(prefix + ".UIOrder.C", order);
            bson.SetElement(prefix + ".Name.TT", widgetName);
        }

        #endregion

        private void InitSubparts()
        {
            _sntpSettingsViewModel = new SNTPSettingsViewModel();
            // Any property change on the view model, whatever its name, is forwarded as a
            // HasChanges notification.
            this.SNTPSettingsViewModel.PropertyChanged += HasChanges_PropertyChanged;
            PropertyChanged += SNTPServiceProfile_PropertyChanged;
        }

        void SNTPServiceProfile_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The back reference is set only when the context becomes non-null; clearing the
            // context leaves the earlier reference in place.
            if ("EditorDeviceContext".Equals(e.PropertyName) && EditorDeviceContext != null)
            {
                this.SNTPSettingsViewModel.Profile = this;

            }
        }

        void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasChanges");
        }
        public SNTPSettingsViewModel SNTPSettingsViewModel
        {
            get { return _sntpSettingsViewModel; }
        }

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
    }
}
