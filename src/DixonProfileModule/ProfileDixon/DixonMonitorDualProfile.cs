/*
 * Configuration profile of a two-channel Dixon card, assembled from two part factories whose parts
 * share the basic settings and the digital inputs. WriteToContainer first fills the card-wide
 * blocks and status metadata, then lets each sub-model write its own blocks, and finally patches
 * the shared status metadata for both channels. ReadFromContainer checks the fixed profile name,
 * version and header values, throwing ProfileConstandException on any mismatch, before the
 * sub-models read. Every sub-model's HasChanges notification is forwarded, and the profile's
 * HasChanges is the OR of all five.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.I18n;
using CommonUIInterface.Wizard;
using CommonProfileModule.Profile.OPCData;
using DixonBaseInterface;
using DixonBaseInterface.Common;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Two-channel profile of the Dixon monitor card: each channel is a part made by the part
    /// factory chosen for it; the profile writes and checks the card-wide blocks and combines the
    /// settings groups of its parts.
    /// </summary>
    public class DixonMonitorDualProfile : AbstractDixonConfigProfile
    {
        /// <summary>
        /// Written to the BasisInfo block as Profile.Name and compared on read, so a container
        /// saved under another name fails ReadFromContainer.
        /// </summary>
        public const string PROFILE_NAME = "DixonMonitorDualProfile";
        /// <summary>
        /// ReadMetaDataFromContainer rejects any container whose stored version differs from this
        /// value.
        /// </summary>
        public const string PROFILE_VERSION = "0.0";

        /// <summary>
        /// Uses the same first two numbers (4, 1) as the StatusManager block that
        /// WriteStatusManagerToContainer fetches.
        /// </summary>
        public static BlockAddress BA_TemperaturAlarm = new BlockAddress(4, 1, 32);

        /// <summary>
        /// Passed to StatusHelper.WriteNotificationFlags by the virtual WriteNotificationFlags; a
        /// derived profile can override that method to use another address.
        /// </summary>
        protected readonly BlockAddress _ba_systemState = new BlockAddress(25, 1, 0);

        /// <summary>
        /// Both parts are null until InitSingleChannelParts runs, so anything in the constructor
        /// that touches them must come after that call.
        /// </summary>
        protected AbstractCommonSingleChannelPart _inputMeasure1;
        protected AbstractCommonSingleChannelPart _inputMeasure2;

        /// <summary>
        /// Its config groups are the first page in CreateConfigGroups.
        /// </summary>
        private readonly WendyOverviewModel _overviewModel;

        public DixonMonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1, AbstractCommonSingleChannelPartFactory inputMeasure2)
        {
            _overviewModel = new WendyOverviewModel(this);
            _overviewModel.Profile = this;

            // A DixonMonitorCardDeviceType is created here only to take its DisplayName.
            BasicSetting = new DixonMonitorBasicViewModel(new DixonMonitorCardDeviceType().DisplayName);
            BasicSetting.Profile = this;

            // The parts take the digital inputs from their factories, and the output mapping takes
            // the parts, so the order is digital inputs, parts, mapping.
            InitDigitalInViewModel(inputMeasure1, inputMeasure2);
            InitSingleChannelParts(inputMeasure1, inputMeasure2);
            InitDigitalOutputMappingViewModel();

            // The multiplier stays visible if either channel shows it.
            if (!_inputMeasure1.ShowLimitLevelMultiplier && !_inputMeasure2.ShowLimitLevelMultiplier)
                DigitalIn.HideLimitLevelMultiplier();

            // Subscriptions come last, after every sub-model exists; the handler forwards only
            // HasChanges.
            BasicSetting.PropertyChanged += HasChanges_PropertyChanged;
            DigitalIn.PropertyChanged += HasChanges_PropertyChanged;
            _inputMeasure1.PropertyChanged += HasChanges_PropertyChanged;
            _inputMeasure2.PropertyChanged += HasChanges_PropertyChanged;
            DigitalOutputMapping.PropertyChanged += HasChanges_PropertyChanged;
        }

        public AbstractCommonSingleChannelPart Input1 => _inputMeasure1;

        public AbstractCommonSingleChannelPart Input2 => _inputMeasure2;

        public DixonMonitorBasicViewModel BasicSetting { get; }

        public DigitalInViewModel DigitalIn { get; protected set; }

        public DigitalOutputMappingViewModel DigitalOutputMapping { get; protected set; }

        /// <summary>
        /// Each wizard sub-page is the one the matching channel part provides.
        /// </summary>
        public override IWizardSubPage SetupSubPage1 => _inputMeasure1.SetupSubPage;

        public override IWizardSubPage SetupSubPage2 => _inputMeasure2.SetupSubPage;

        public override string ProfileName => PROFILE_NAME;

        public override string ProfileVersion => PROFILE_VERSION;

        /// <summary>
        /// Only HasChanges is passed on; the value is recomputed from all parts.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are dropped, so only the HasChanges notification reaches the
            // profile's listeners.
            if (e.PropertyName == "HasChanges")
                RaisePropertyChanged("HasChanges");
        }

        /// <summary>
        /// True as soon as any one of the five sub-models reports changes.
        /// </summary>
        public override bool HasChanges =>
            BasicSetting.HasChanges || DigitalIn.HasChanges || _inputMeasure1.HasChanges || _inputMeasure2.HasChanges || DigitalOutputMapping.HasChanges;

        public override IConfigurableDevice EditorDeviceContext
        {
            get { return base.EditorDeviceContext; }
            // Each part receives the new context before the base setter stores it; the getter
            // reads only the base value.
            set
            {
                _inputMeasure1.EditorDeviceContext = value;
                _inputMeasure2.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        #region Init

        /// <summary>
        /// The base version ignores both factories.
        /// </summary>
        protected virtual void InitDigitalInViewModel(AbstractSingleChannelPartFactory inputMeasure1, AbstractSingleChannelPartFactory inputMeasure2)
        {
            DigitalIn = new DigitalInViewModel(BasicSetting, false) { Profile = this };
        }

        /// <summary>
        /// Channel numbers 1 and 2 are given to the factories; both parts share the digital
        /// inputs and the operation mode settings.
        /// </summary>
        protected virtual void InitSingleChannelParts(AbstractCommonSingleChannelPartFactory inputMeasure1, AbstractCommonSingleChannelPartFactory inputMeasure2)
        {
            _inputMeasure1 = inputMeasure1.Create(1, DigitalIn, BasicSetting);
            // Profile is set after Create returns, so it is not yet set while the factory builds
            // the part.
            _inputMeasure1.Profile = this;
            _inputMeasure2 = inputMeasure2.Create(2, DigitalIn, BasicSetting);
            _inputMeasure2.Profile = this;
        }

        protected virtual void InitDigitalOutputMappingViewModel()
        {
            // A part without a sensor input passes null as its bypass view model.
            DigitalOutputMapping = new DigitalOutputMappingViewModel(DigitalIn, _inputMeasure1.DigOutImpactSource, _inputMeasure2.DigOutImpactSource,
                _inputMeasure1.SensorInput?.BypassAffectsCokViewModel, _inputMeasure2.SensorInput?.BypassAffectsCokViewModel) { Profile = this };
        }

        #endregion Init

        #region WriteToContainer

        /// <summary>
        /// The container is null when config is not an AbstractWendyConfig or has no container, and
        /// that null is handed to every step below.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config)
        {
            var wendyConfig = config as AbstractWendyConfig;
            var container = wendyConfig?.ConfigContainer;

            // Each metadata step fetches the status metadata, changes it and stores it again, so
            // later steps build on earlier ones.
            WriteStatusManagerToContainer(container);
            WriteMetaDataToContainer(container);
            WriteStatusMetaDataToContainer(container, wendyConfig);
            WriteHeaderToContainer(container);
            BasicSetting.WriteToContainer(container);
            DigitalIn.WriteToContainer(container);
            _inputMeasure1.WriteToContainer(container);
            _inputMeasure2.WriteToContainer(container);
            // The mapping receives a new list filled from DigitalIn.AllAvailableFunctions.
            DigitalOutputMapping.WriteToContainer(container, new List<DixonMonitorFunctionProperty>(DigitalIn.AllAvailableFunctions));
            WriteSwFunctionsToMetaData(container);

            // These steps run after every part has written. They refresh the data metadata UID,
            // update the channel-OK entries of channels 1 and 2, add the log events, and store the
            // metadata again.
            ProfileHelper.UpdateDataMetaDataUid(container);
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(container);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(metaData, 1);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(metaData, 2);
            LogEvtHelper.AddUmApplicationIndependantLogEvents(metaData);
            ProfileHelper.SetStatusMetaData(container, metaData);
        }

        /// <summary>
        /// Hook for derived profiles; the base version writes the notification flags for
        /// _ba_systemState.
        /// </summary>
        protected virtual void WriteNotificationFlags(BsonDocument bson)
        {
            StatusHelper.WriteNotificationFlags(bson, _ba_systemState);
        }

        /// <summary>
        /// Fetches the status metadata, adds notification flags, user and hardware info, the
        /// configuration version and per-channel physical quantities, and stores it back.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);
            WriteNotificationFlags(metaData);
            CardInfoMetaData.WriteUserInfoToContainer(metaData, config);
            HardwareState.AddCardInfo(metaData, "Data");
            HardwareState.AddHWStateFields(metaData, "Data");
            WriteConfigurationVersion(metaData);
            WritePhysicalQuantity(metaData, "Channel", GetPhysicalQuantityId(_inputMeasure1), GetPhysicalQuantityId(_inputMeasure2));
            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        /// <summary>
        /// A part without a sensor input (no function) has no physical quantity.
        /// </summary>
        private static ushort GetPhysicalQuantityId(AbstractCommonSingleChannelPart part)
        {
            // A part with no SensorInput gives 0; otherwise the value is the Id of the physical
            // quantity of the sensor's unit.
            return part.SensorInput == null ? (ushort)0 : (ushort)Units.GetPhysicalQuantity(part.SensorInput.UnitId).Id;
        }

        protected virtual void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            // ReadMetaDataFromContainer compares these same two keys.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            basisInfo.SetValue("Profile.Name", ProfileName);
            basisInfo.SetValue("Profile.Version", ProfileVersion);

            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);
            // Each channel gets a group label, a field label and the part's MeasurementKey as
            // value, under C1/MM1 for channel 1 and C2/MM2 for channel 2. The key is also written
            // under GUI.Channels.N.Measurement.
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "MM1") + ".TT", "lblMeasurement");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "MM1") + ".TT", _inputMeasure1.MeasurementKey);
            metaData.SetElement("GUI.Channels.1.Measurement.TT", _inputMeasure1.MeasurementKey);
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "MM2") + ".TT", "lblMeasurement");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "MM2") + ".TT", _inputMeasure2.MeasurementKey);
            metaData.SetElement("GUI.Channels.2.Measurement.TT", _inputMeasure2.MeasurementKey);
            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        private void WriteStatusManagerToContainer(AtgContainer configContainer)
        {
            var stateConst = new SystemStateConst();
            var statusManager = configContainer.GetBlock<StatusManager>(4, 1);
            // These status manager values are only written; no read step checks them.
            statusManager.Temperaturealarm = 70;
            statusManager.Temperatureshutdown = 85;
            // Internal state slot 15 holds the temperature alarm mask (BA_TemperaturAlarm).
            statusManager.Internalstate[15].Internalstatusmask = (int)stateConst.TEMP_ALARM;
            statusManager.Internalstate[15].Expectationvalue = 0;
        }

        private void WriteHeaderToContainer(AtgContainer configContainer)
        {
            // Both values must match the checks in ReadHeaderFromContainer. If one changes without
            // the other, containers written by this profile throw on read.
            var header = configContainer.GetBlock<Header>(17, 1);
            header.Selectedapplicationtype = 1;
            header.Outputvalidtime_Sec = 12;
        }

        #endregion WriteToContainer

        #region ReadFromContainer

        public override void ReadFromContainer(IDeviceConfig config)
        {
            var container = (config as AbstractWendyConfig)?.ConfigContainer;

            // The fixed values are checked first, so a container of another profile fails before
            // any part reads its settings.
            ReadMetaDataFromContainer(container);
            ReadHeaderFromContainer(container);
            BasicSetting.ReadFromContainer(container);
            DigitalIn.ReadFromContainer(container);
            _inputMeasure1.ReadFromContainer(container);
            _inputMeasure2.ReadFromContainer(container);
            DigitalOutputMapping.ReadFromContainer(container);
        }

        private void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            // The comparison is exact and case-sensitive; a container holding version "0.1", for
            // example, throws with "Profile.Version".
            if (basisInfo.GetValue<string>("Profile.Name") != ProfileName)
                throw new ProfileConstandException("Profile.Name");
            if (basisInfo.GetValue<string>("Profile.Version") != ProfileVersion)
                throw new ProfileConstandException("Profile.Version");
        }

        private void ReadHeaderFromContainer(AtgContainer configContainer)
        {
            var header = configContainer.GetBlock<Header>(17, 1);
            // The exception message names the field that failed, so header and metadata mismatches
            // can be told apart.
            if (header.Selectedapplicationtype != 1)
                throw new ProfileConstandException("Header.Applicationtype");
            if (header.Outputvalidtime_Sec != 12)
                throw new ProfileConstandException("Header.Outputvalidtime_Sec");
        }

        #endregion ReadFromContainer

        /// <summary>
        /// Page order: overview, basic settings, digital inputs, channel 1, channel 2, output
        /// mapping.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // A new list is built on each call.
            List<ProfileConfigGroup> result = new List<ProfileConfigGroup>();
            result.AddRange(_overviewModel.ConfigGroups);
            result.AddRange(BasicSetting.ConfigGroups);
            result.AddRange(DigitalIn.ConfigGroups);
            result.AddRange(_inputMeasure1.ConfigGroups);
            result.AddRange(_inputMeasure2.ConfigGroups);
            result.AddRange(DigitalOutputMapping.ConfigGroups);
            return result;
        }

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            // The new config holds only an empty container with Index 1; its blocks are filled by
            // WriteToContainer.
            var config = new WendyConfig();
            config.ConfigContainer = new AtgContainer() { Index = 1 };
            return config;
        }

        public override void SetHasChanges()
        {
            // Only the LastChange display time of the basic settings is updated; the parts are not
            // touched.
            BasicSetting.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
        }

        protected override string GetReportProfileNames()
        {
            // Each part's MeasurementKey is looked up in the shared dictionary. "as string" gives
            // null when the entry is not a string, and string.Format prints null as empty, so the
            // result can look like " / Name".
            string position1 = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[_inputMeasure1.MeasurementKey] as string;
            string position2 = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[_inputMeasure2.MeasurementKey] as string;
            return string.Format("{0} / {1}", position1, position2);
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfiles";
        }
    }
}
