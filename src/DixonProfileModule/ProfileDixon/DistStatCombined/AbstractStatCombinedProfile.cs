/*
 * Builds the configuration for a two-channel combined measurement and moves it to and from the
 * device container. The constructor creates a fixed set of sub view models and wires them together
 * and to this profile: basic settings, two sensor inputs, two linearizations, one measurement, two
 * analog and two digital outputs, digital inputs and an output mapping. Subclasses supply the
 * sensor inputs and the measurement through abstract factories and may override the other
 * factories. ReadFromContainer and WriteToContainer take the AtgContainer out of the device config
 * and pass it to each sub view model in a fixed order, with the profile's own metadata, header and
 * status-manager blocks handled first. HasChanges is the OR of the sub view models, and their
 * "HasChanges" notifications are raised again from the profile.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.I18n;
using CommonUIInterface.Properties;
using DixonBaseInterface;
using DixonBaseInterface.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.Linearization;
using CommonProfileModule.Profile.OPCData;
using WendyProfileModule.BasicMetaData;
using GenericUIModule.WidgetDescription;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using DcVoltagesHelper = DixonProfileModule.Common.DcVoltagesHelper;

namespace DixonProfileModule.ProfileDixon.DistStatCombined
{
    /// <summary>
    /// Base for combined-channel profiles, where input 2 follows input 1 for the bypass setting and
    /// both inputs feed one measurement.
    /// </summary>
    public abstract class AbstractStatCombinedProfile : DixonBaseInterface.Common.AbstractDixonConfigProfile
    {
        /// <summary>
        /// Stays null if the service locator cannot resolve IDatabase, because the constructor logs
        /// that failure and carries on.
        /// </summary>
        protected IDatabase _componentDatabase;

        /// <summary>
        /// Used only to contribute its config groups. It is not part of HasChanges and its
        /// PropertyChanged is not forwarded.
        /// </summary>
        private WendyProfileModule.WendyOverviewModel _overviewModel;

        private readonly BlockAddress _ba_systemState = new BlockAddress(25, 1, 0);

        /// <summary>
        /// Channel 1 input. Its bypass setting is copied to channel 2, and it is the only input
        /// whose bypass setting can be edited.
        /// </summary>
        protected SensorInputViewModel _input1;
        protected SensorInputViewModel _input2;

        /// <summary>
        /// InitSubViewModels is virtual and is called from this base constructor. Overrides,
        /// including the abstract factories, therefore run before the subclass constructor body and
        /// must not rely on state that the body sets.
        /// </summary>
        protected AbstractStatCombinedProfile()
        {
            try
            {
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so a profile can exist without a component
                // database.
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Unable to get dependencies for component database", ex);
                }
            }

            InitSubViewModels();
        }

        /// <summary>
        /// Order matters here. BasicSetting must exist before the default CreateDigitalInViewModel
        /// runs. The inputs must exist before the linearizations, and both must exist before the
        /// measurement. The measurement must exist before the outputs. The digital ins, both
        /// digital outs and both inputs must exist before the default CreateDigitalOutputMapping
        /// reads them.
        /// </summary>
        protected virtual void InitSubViewModels()
        {
            _overviewModel = new WendyProfileModule.WendyOverviewModel(this);
            _overviewModel.Profile = this;

            this.BasicSetting = new DixonMonitorBasicViewModel(new DixonMonitorCardDeviceType().DisplayName);
            this.BasicSetting.Profile = this;

            this._input1 = this.CreateSensorInput(1);
            this._input1.Profile = this;
            this._input2 = this.CreateSensorInput(2);
            this._input2.Profile = this;
            // Channel 2's bypass setting cannot be edited. It is kept equal to channel 1 by the
            // handler below.
            this._input2.BypassAffectsCokViewModel.IsEditable = false;

            // Whenever channel 1 reports a bypass change, its BypassAffectsCok value is copied to
            // channel 2, so the two channels never differ.
            this._input1.BypassAffectsCokViewModel.BypassAffectsChanged += () =>
            {
                this._input2.BypassAffectsCokViewModel.BypassAffectsCok = this._input1.BypassAffectsCokViewModel.BypassAffectsCok;
            };

            // The empty property name subscribes input 1 to every property change.
            // Input1_PropertyChanged then filters these, so subclasses can react to more
            // properties. Input 2 is subscribed only for "SelectedSensor".
            PropertyChangedEventManager.AddHandler(this._input1, Input1_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(this._input2, SelectedSensorChanged, "SelectedSensor");

            this.DigitalInPins = this.CreateDigitalInViewModel();
            this.DigitalInPins.Profile = this;
            // The digital-input view for this profile shows neither the limit level multiplier nor
            // the operation mode.
            this.DigitalInPins.HideLimitLevelMultiplier();
            this.DigitalInPins.HideOperationMode();

            // Both linearizations use ChannelComb and are bound to their own channel's input.
            this.Linearization1 = new LinearizationViewModel(1, ChannelEnum.ChannelComb, this._input1);
            this.Linearization1.Profile = this;
            this.Linearization2 = new LinearizationViewModel(2, ChannelEnum.ChannelComb, this._input2);
            this.Linearization2.Profile = this;

            this.MeasurementViewModel = this.CreateMeasurement(this._input1, this._input2, this.Linearization1, this.Linearization2);
            this.MeasurementViewModel.Profile = this;

            // The combined measurement is the only source offered to each analog output.
            this.CurrentOut1 = new AnalogOutputViewModel(1, new IScalarMeasurement[] { MeasurementViewModel });
            this.CurrentOut1.Profile = this;
            this.CurrentOut2 = new AnalogOutputViewModel(2, new IScalarMeasurement[] { MeasurementViewModel });
            this.CurrentOut2.Profile = this;

            // Digital out 1 is fed by channel 1's ok state and channel 1's parts. Its
            // multi-threshold multiplier is hidden only when that view model exists.
            this.DigitalOut1 = this.CreateDigitalOutputViewModel(
                1, MeasurementViewModel.Channel1Ok, _input1, BasicSetting,
                this.DigitalInPins, new IMeasurement[] { MeasurementViewModel.Channel1Parts });
            this.DigitalOut1.Profile = this;
            var multiThreshold = this.DigitalOut1.getMultiThresholdViewModel();
            if (multiThreshold != null)
            {
                multiThreshold.ShowMultiplierValue = false;
            }

            this.DigitalOut2 = this.CreateDigitalOutputViewModel(
                2, MeasurementViewModel.Channel2Ok, _input2, BasicSetting,
                this.DigitalInPins, new IMeasurement[] { MeasurementViewModel.Channel2Parts });
            this.DigitalOut2.Profile = this;
            var multiThreshold2 = this.DigitalOut2.getMultiThresholdViewModel();
            if (multiThreshold2 != null)
            {
                multiThreshold2.ShowMultiplierValue = false;
            }

            this.DigitalOutputMapping = this.CreateDigitalOutputMapping();
            this.DigitalOutputMapping.Profile = this;

            // Every sub view model except the overview model forwards its "HasChanges"
            // notification through HasChanges_PropertyChanged.
            this.DigitalOutputMapping.PropertyChanged += HasChanges_PropertyChanged;
            this.BasicSetting.PropertyChanged += HasChanges_PropertyChanged;
            this._input1.PropertyChanged += HasChanges_PropertyChanged;
            this._input2.PropertyChanged += HasChanges_PropertyChanged;
            this.Linearization1.PropertyChanged += HasChanges_PropertyChanged;
            this.Linearization2.PropertyChanged += HasChanges_PropertyChanged;
            this.DigitalInPins.PropertyChanged += HasChanges_PropertyChanged;
            this.MeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
            this.CurrentOut1.PropertyChanged += HasChanges_PropertyChanged;
            this.CurrentOut2.PropertyChanged += HasChanges_PropertyChanged;
            this.DigitalOut1.PropertyChanged += HasChanges_PropertyChanged;
            this.DigitalOut2.PropertyChanged += HasChanges_PropertyChanged;
            
            // Once everything is wired, the measuring range is reapplied from the measurement's
            // own begin, end and shift. Then default limits are set on both digital outputs and
            // the measurement is adjusted to its evaluation.
            MeasurementViewModel.UpdateMeasuringRange(MeasurementViewModel.MeasuringBegin, MeasurementViewModel.MeasuringEnd, MeasurementViewModel.MeasuringShift);
            DigitalOut1.SetDefaultLimits();
            DigitalOut2.SetDefaultLimits();

            this.MeasurementViewModel.AdjustToEvaluation();

        }

        /// <summary>
        /// Only a "SelectedSensor" change on input 1 triggers the unit check. Other property names
        /// are ignored here.
        /// </summary>
        protected virtual void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedSensor")
            {
                this.SelectedSensorChanged(sender, e);
            }
        }

        /// <summary>
        /// Must build the combined measurement from both inputs and both linearizations.
        /// Channel1Ok, Channel2Ok, Channel1Parts and Channel2Parts on the result feed the digital
        /// outputs.
        /// </summary>
        protected abstract AbstractStatCombinedMeasurementViewModel CreateMeasurement(
            ISensorInputExt input1,
            ISensorInputExt input2,
            LinearizationViewModel linViewModel1,
            LinearizationViewModel linViewModel2);

        /// <summary>
        /// Called once for channel 1 and once for channel 2. The result must have a
        /// BypassAffectsCokViewModel, because InitSubViewModels uses it right away.
        /// </summary>
        protected abstract SensorInputViewModel CreateSensorInput(int channelNo);

        /// <summary>
        /// The default reads BasicSetting, so it returns a digital-in view tied to that instance
        /// only if BasicSetting is already set.
        /// </summary>
        protected virtual DigitalInViewModel CreateDigitalInViewModel()
        {
            return new DigitalInViewModel(BasicSetting, true);
        }

        /// <summary>
        /// Only gap-voltage and multi-threshold digital outputs are enabled. Multiple thresholds
        /// are not shown, and every band, energy, peak and order option is off. The settings go in
        /// as a one-element array.
        /// </summary>
        protected virtual DigitalOutputViewModel CreateDigitalOutputViewModel(
            int channelNo,
            IChannelOk measurement,
            SensorInputViewModel sensorInput,
            IBasicOperationModeSettings basicFeeder,
            AbstractDigitalInViewModel feederDi = null,
            params IMeasurement[] availableFeeder)
        {
            OutputSettings setting = new OutputSettings()
            {
                EnableBandLimitsDigitalOutput = false,
                EnableEnergyInBandLimitsDigitalOutput = false,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = false,
                EnablePeakVueDigitalOutput = false,
                ShowMultipleThresholds = false,
                EnableNotFirstOrderDigitalOutput = false,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = false
            };
            var outputSetting = new OutputSettings[] { setting };
            return new DigitalOutputViewModel(channelNo, outputSetting, measurement, sensorInput, feederDi, basicFeeder, availableFeeder);
        }

        /// <summary>
        /// Reads Input1 and Input2, which return the current fields, together with DigitalInPins
        /// and both digital outputs. All of these must be set before this is called.
        /// </summary>
        protected virtual DigitalOutputMappingViewModel CreateDigitalOutputMapping()
        {
            return new DigitalOutputMappingViewModel(
                this.DigitalInPins,
                this.DigitalOut1,
                this.DigitalOut2,
                this.Input1.BypassAffectsCokViewModel,
                this.Input2.BypassAffectsCokViewModel);
        }

        /// <summary>
        /// Both inputs are flagged or cleared together. For example, if input 1 and input 2 have
        /// different UnitId values, both get SensorUnitMissmatch = true. Once the units match
        /// again, both are reset to false.
        /// </summary>
        private void SelectedSensorChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this._input1.UnitId != this._input2.UnitId)
            {
                this._input1.SensorUnitMissmatch = true;
                this._input2.SensorUnitMissmatch = true;
            }
            else
            {
                this._input1.SensorUnitMissmatch = false;
                this._input2.SensorUnitMissmatch = false;
            }
        }

        /// <summary>
        /// Other property names from sub view models are not passed on.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Groups are returned in this fixed order: overview first and DigitalInPins last, even
        /// though DigitalInPins is created earlier. Nothing removes duplicates.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> ret = new List<ProfileConfigGroup>();
            ret.AddRange(_overviewModel.ConfigGroups);
            ret.AddRange(this.BasicSetting.ConfigGroups);
            ret.AddRange(this._input1.ConfigGroups);
            ret.AddRange(this._input2.ConfigGroups);
            ret.AddRange(this.Linearization1.ConfigGroups);
            ret.AddRange(this.Linearization2.ConfigGroups);
            ret.AddRange(this.MeasurementViewModel.ConfigGroups);
            ret.AddRange(this.CurrentOut1.ConfigGroups);
            ret.AddRange(this.CurrentOut2.ConfigGroups);
            ret.AddRange(this.DigitalOut1.ConfigGroups);
            ret.AddRange(this.DigitalOut2.ConfigGroups);
            ret.AddRange(this.DigitalOutputMapping.ConfigGroups);
            ret.AddRange(this.DigitalInPins.ConfigGroups);
            return ret;
        }

        /// <summary>
        /// If config is not an AbstractWendyConfig, container stays null and is passed to every
        /// reader as is.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            AtgContainer container = null;
            if (wendyConfig != null)
            {
                container = wendyConfig.ConfigContainer;
            }
            // Metadata and header are checked first. A ProfileConstandException from either stops
            // the read before any sub view model is changed, unless checkInactive() returns true.
            this.ReadMetaDataFromContainer(container);
            this.ReadHeaderFromContainer(container);
            this.ReadStatusManagerFromContainer(container);
            this.BasicSetting.ReadFromContainer(container);
            this._input1.ReadFromContainer(container);
            this._input2.ReadFromContainer(container);
            // The measurement view model takes each channel's linearization table out of the
            // container. The linearizations read those tables before the measurement reads its own
            // data.
            this.Linearization1.ReadFromLintable(this.MeasurementViewModel.GetLinTableCh1(container));
            this.Linearization2.ReadFromLintable(this.MeasurementViewModel.GetLinTableCh2(container));
            this.MeasurementViewModel.ReadFromContainer(container);
            this.DigitalInPins.ReadFromContainer(container);
            this.DigitalOut1.ReadFromContainer(container);
            this.DigitalOut2.ReadFromContainer(container);
            this.DigitalOutputMapping.ReadFromContainer(container);
            this.CurrentOut1.ReadFromContainer(container);
            this.CurrentOut2.ReadFromContainer(container);
        }

        /// <summary>
        /// Writes in nearly the same order as ReadFromContainer. The differences are that the
        /// digital inputs come before the measurement, and that status metadata and software
        /// functions come after all sub view models.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config)
        {
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            AtgContainer container = null;
            if (wendyConfig != null)
            {
                container = wendyConfig.ConfigContainer;
            }
            this.WriteMetaDataToContainer(container);
            this.WriteHeaderToContainer(container);
            this.WriteStatusManagerToContainer(container);
            this.BasicSetting.WriteToContainer(container);
            this._input1.WriteToContainer(container);
            this._input2.WriteToContainer(container);
            this.Linearization1.WriteToLintable(this.MeasurementViewModel.GetLinTableCh1(container));
            this.Linearization2.WriteToLintable(this.MeasurementViewModel.GetLinTableCh2(container));
            this.DigitalInPins.WriteToContainer(container);
            // Before the measurement writes, its SimManager gets the sources selected on both
            // analog outputs, in channel order.
            this.MeasurementViewModel.SimManager.SetSelectedSources(new List<WendyProfileModule.Interfaces.AbstractScalarSource>() { this.CurrentOut1.SelectedSource, CurrentOut2.SelectedSource });
            this.MeasurementViewModel.WriteToContainer(container);
            this.DigitalOut1.WriteToContainer(container);
            this.DigitalOut2.WriteToContainer(container);
            // The mapping is given a new list of every function available from the digital inputs.
            this.DigitalOutputMapping.WriteToContainer(container, new List<DixonMonitorFunctionProperty>(DigitalInPins.AllAvailableFunctions));
            this.CurrentOut1.WriteToContainer(container);
            this.CurrentOut2.WriteToContainer(container);
            this.WriteStatusMetaDataToContainer(container, wendyConfig);
            this.WriteSwFunctionsToMetaData(container);
            
            // Last step: the data metadata UID is updated. Then the status metadata is read again,
            // channel-ok info for channels 1 and 2 and the log events are added to it, and it is
            // stored back.
            WendyProfileModule.ProfileHelper.UpdateDataMetaDataUid(container);
            var doc = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(doc, 1);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(doc, 2);
            LogEvtHelper.AddUmApplicationIndependantLogEvents(doc, false);
            WendyProfileModule.ProfileHelper.SetStatusMetaData(container, doc);
        }

        /// <summary>
        /// Sets the alarm and shutdown values on status-manager block 1. It also sets internal
        /// state entry 15 to the TEMP_ALARM mask with an expectation value of 0.
        /// </summary>
        private void WriteStatusManagerToContainer(AtgContainer configContainer)
        {
            SystemStateConst constSysState = new SystemStateConst();
            StatusManager settingStatusManager = configContainer.GetBlock<StatusManager>(BlockAddress.COMPONENT_STATUSMANAGER, 1);
            settingStatusManager.Temperaturealarm = 70;
            settingStatusManager.Temperatureshutdown = 85;

            settingStatusManager.Internalstate[15].Internalstatusmask = (int)constSysState.TEMP_ALARM;
            settingStatusManager.Internalstate[15].Expectationvalue = 0;
        }

        private void ReadStatusManagerFromContainer(AtgContainer configContainer)
        {
            configContainer.GetBlock<StatusManager>(BlockAddress.COMPONENT_STATUSMANAGER, 1);
            WendyProfileModule.ProfileHelper.checkInactive();
        }

        /// <summary>
        /// Reads the status metadata, adds DC voltages, intersection point, user info, profile id,
        /// card info, hardware state fields, configuration version and both channels' physical
        /// quantities, then writes it back. The physical quantities come from each input's UnitId.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
        {
            BsonDocument doc = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
            DcVoltagesHelper.WriteMetaDataDcVoltagesToContainer(doc, 49);
            IntersectionPointHelper.WriteMetaDataIntersectionPointToContainer(doc);
            CardInfoMetaData.WriteUserInfoToContainer(doc, config);
            doc.SetElement("Data.General.ProfileId1.C", (ushort)102);
            HardwareState.AddCardInfo(doc, "Data");
            HardwareState.AddHWStateFields(doc, "Data");
            this.WriteConfigurationVersion(doc);
            this.WritePhysicalQuantity(doc, "Channel", (byte)Units.GetPhysicalQuantity(Input1.UnitId).Id, (ushort)Units.GetPhysicalQuantity(Input2.UnitId).Id);
            WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, doc);
        }

        /// <summary>
        /// Virtual so that subclasses can change validation. When checkInactive() returns true, no
        /// checks are made. Otherwise the stored Profile.Name must equal ProfileName, and
        /// Profile.Version must be accepted by Cone.MonitorTandemConeProfile.IsValidProfileVersion.
        /// A failure throws ProfileConstandException naming the key that failed.
        /// </summary>
        protected virtual void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo bi = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            if (WendyProfileModule.ProfileHelper.checkInactive())
            {
                return;
            }
            if (bi.GetValue<string>("Profile.Name") != this.ProfileName)
            {
                throw new ProfileConstandException("Profile.Name");
            }
            if (!Cone.MonitorTandemConeProfile.IsValidProfileVersion(bi.GetValue<string>("Profile.Version")))
            {
                throw new ProfileConstandException("Profile.Version");
            }
        }

        /// <summary>
        /// Writes the same name and version keys that ReadMetaDataFromContainer checks, plus the
        /// assembly's informational version. It also sets the UI label keys for the combined group
        /// and the two channel groups.
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            BasisInfo bi = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            bi.SetValue("Profile.Name", this.ProfileName);
            bi.SetValue("Profile.Version", ProfileVersion);
            MyAssemblyInfo mai = new MyAssemblyInfo();
            bi.SetValue("Profile.ConfigurationVersion", mai.InformationalVersion);

            var doc = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("CC") + ".TT", "lblCombinedChannel");

            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "MM") + ".TT", "lblMeasurement");
            // The card-info value and the combined GUI entry both take the measurement's
            // MeasurementKey, so they are written from the same source.
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "MM") + ".TT", this.MeasurementViewModel.MeasurementKey);

            doc.SetElement("GUI.Channels.Combined.Measurement.TT", this.MeasurementViewModel.MeasurementKey);

            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");

            WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, doc);
        }

        /// <summary>
        /// Both header values must match exactly. For example, an Outputvalidtime_Sec of 10 instead
        /// of 12 throws. These checks are skipped when checkInactive() returns true.
        /// </summary>
        private void ReadHeaderFromContainer(AtgContainer configContainer)
        {
            Header hd = configContainer.GetBlock<Header>(BlockAddress.COMPONENT_BLOCK_HEADER, 1);
            if (WendyProfileModule.ProfileHelper.checkInactive())
            {
                return;
            }
            if (hd.Selectedapplicationtype != 1)
            {
                throw new ProfileConstandException("Header.Applicationtype");
            }
            if (hd.Outputvalidtime_Sec != 12)
            {
                throw new ProfileConstandException("Header.Outputvalidtime_Sec");
            }
        }

        /// <summary>
        /// Writes the same two values that ReadHeaderFromContainer requires, so a header written
        /// here passes that check.
        /// </summary>
        private void WriteHeaderToContainer(AtgContainer configContainer)
        {
            Header hd = configContainer.GetBlock<Header>(BlockAddress.COMPONENT_BLOCK_HEADER, 1);
            hd.Selectedapplicationtype = 1;
            hd.Outputvalidtime_Sec = 12;
        }

        /// <summary>
        /// A new config holds an empty AtgContainer with Index set to 1. Reading from it relies on
        /// GetBlock supplying the requested blocks.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            WendyConfig cfg = new WendyConfig();
            cfg.ConfigContainer = new AtgContainer();
            cfg.ConfigContainer.Index = 1;
            return cfg;
        }

        /// <summary>
        /// Every sub view model property is assigned once in InitSubViewModels and exposed
        /// read-only.
        /// </summary>
        public DixonMonitorBasicViewModel BasicSetting { get; private set; }

        public LinearizationViewModel Linearization1 { get; private set; }
        public LinearizationViewModel Linearization2 { get; private set; }
        public AnalogOutputViewModel CurrentOut1 { get; private set; }
        public AnalogOutputViewModel CurrentOut2 { get; private set; }
        public DigitalInViewModel DigitalInPins { get; private set; }
        public AbstractStatCombinedMeasurementViewModel MeasurementViewModel { get; private set; }
        public DigitalOutputViewModel DigitalOut1 { get; private set; }
        public DigitalOutputViewModel DigitalOut2 { get; private set; }
        public DigitalOutputMappingViewModel DigitalOutputMapping { get; private set; }
        /// <summary>
        /// The setter only replaces the field. The handlers, linearization, measurement and outputs
        /// built from the earlier input are left as they are.
        /// </summary>
        public SensorInputViewModel Input1 
        {
            get
            {
                return this._input1;
            }

            set
            {
                this._input1 = value;
            }
        }

        public SensorInputViewModel Input2
        {
            get
            {
                return this._input2;
            }

            set
            {
                this._input2 = value;
            }
        }

        /// <summary>
        /// Uses short-circuit OR, so it returns true at the first sub view model with changes. The
        /// overview model is not included.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                return BasicSetting.HasChanges
                    || _input1.HasChanges
                    || _input2.HasChanges
                    || DigitalInPins.HasChanges
                    || Linearization1.HasChanges
                    || Linearization2.HasChanges
                    || MeasurementViewModel.HasChanges
                    || CurrentOut1.HasChanges
                    || DigitalOut1.HasChanges
                    || DigitalOut2.HasChanges
                    || CurrentOut2.HasChanges
                    || this.DigitalOutputMapping.HasChanges;
            }
        }

        /// <summary>
        /// The setter first passes the device context to both linearizations and the measurement,
        /// and only then to the base.
        /// </summary>
        public override IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return base.EditorDeviceContext;
            }

            set
            {
                this.Linearization1.EditorDeviceContext = value;
                this.Linearization2.EditorDeviceContext = value;
                this.MeasurementViewModel.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        /// <summary>
        /// Marks a change by setting BasicSetting.LastChange to the current display date and time.
        /// </summary>
        public override void SetHasChanges()
        {
            this.BasicSetting.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
        }

        public static BlockAddress BA_TemperaturAlarm = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 32);

        /// <summary>
        /// One logger for the declaring type, shared by all instances. The constructor uses it when
        /// the database lookup fails.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
