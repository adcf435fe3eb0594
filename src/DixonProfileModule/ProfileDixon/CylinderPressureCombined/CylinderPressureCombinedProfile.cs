/*
 * Holds the configuration profile for a monitor card that measures cylinder pressure on two sensor
 * channels and combines them into one measurement. The constructor looks up the component database
 * and then builds a fixed set of child view models in dependency order: both inputs feed the
 * measurement, and the measurement and digital inputs feed the analog and digital outputs and the
 * output mapping. The profile's HasChanges is the OR of all children, and it re-raises the
 * children's HasChanges notifications as its own. ReadFromContainer and WriteToContainer walk the
 * same children against an AtgContainer. On read they first check the basis-info and header
 * blocks, and on write they stamp those blocks plus the status metadata.
 */
namespace DixonProfileModule.ProfileDixon.CylinderPressureCombined
{
    using DravaRia.AtgCommunication;
    using PelraVia.GeneratedCode;
    using BsonParser;
    using CommonDeviceInterface.Profile;
    using CommonDeviceInterfaces.ComponentsDatabase;
    using CommonDeviceInterfaces.Device;
    using CommonUIInterface.DateAndTime;
    using CommonUIInterface.I18n;
    using CommonUIInterface.Properties;
    using DixonBaseInterface;
    using DixonBaseInterface.Common;
    using global::DixonProfileModule.Common;
    using global::DixonProfileModule.Interfaces;
    using global::DixonProfileModule.Modbus;
    using global::DixonProfileModule.Output;
    using global::DixonProfileModule.ProfileDixon.DigitalOutputMapping;
    using global::DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
    using global::CommonProfileModule.Profile.OPCData;
    using GenericUIModule.WidgetDescription;
    using log4net;
    using Prism.Regions;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using WendyBaseInterface.Config;
    using WendyBaseInterface.WendyProfile;
    using WendyProfileModule;
    using WendyProfileModule.BasicMetaData;
    using WendyProfileModule.Interfaces;
    using CommonServiceLocator;

    /// <summary>
    /// Concrete profile whose parts are created through virtual Create* methods, so a derived
    /// profile can swap individual child view models without rewriting InitSubviewmodels.
    /// </summary>
    public class CylinderPressureCombinedProfile : AbstractDixonConfigProfile
    {
        /// <summary>
        /// Stored under "Profile.Name" in basis block (10, 1). Both ReadMetaDataFromContainer and
        /// the factory compare it exactly against the stored name.
        /// </summary>
        public const string PROFILE_NAME = "DixonCylinderPressureCombined";
        /// <summary>
        /// Three versions are accepted on read, but ProfileVersion always returns
        /// PROFILE_VERSION_0_2. A configuration loaded as "0.0" or "0.1" is therefore saved back as
        /// "0.2".
        /// </summary>
        public const string PROFILE_VERSION = "0.0";
        public const string PROFILE_VERSION_0_1 = "0.1";
        public const string PROFILE_VERSION_0_2 = "0.2";

        /// <summary>
        /// Stays null if the service-locator lookup in the constructor fails. CreateSensorInput
        /// then leaves the sensor and ex-protection defaults unset.
        /// </summary>
        protected IDatabase _componentDatabase;
        private WendyOverviewModel _overviewModel;
        public override string ProfileName => PROFILE_NAME;
        public override string ProfileVersion => PROFILE_VERSION_0_2;

        /// <summary>
        /// Exact string comparison against the three constants, so "0.2" passes while "0.20", "0.3"
        /// or null do not.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            return version == PROFILE_VERSION || version == PROFILE_VERSION_0_1 || version == PROFILE_VERSION_0_2;
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public DixonMonitorBasicViewModel BasicSetting { get; private set; }
        public SensorInputViewModel Input1 { get; private set; }
        public SensorInputViewModel Input2 { get; private set; }
        public AnalogOutputViewModel CurrentOut1 { get; private set; }
        public AnalogOutputViewModel CurrentOut2 { get; private set; }
        public DigitalInViewModel DigitalInPins { get; protected set; }
        public CylinderPressureMeasurementViewModel MeasurementViewModel { get; private set; }
        public DigitalOutputViewModel DigitalOut1 { get; private set; }
        public DigitalOutputViewModel DigitalOut2 { get; private set; }
        public DigitalOutputMappingViewModel DigitalOutputMapping { get; private set; }

        /// <summary>
        /// Builds one input channel whose sensor choices are limited to sensors with
        /// MeasuringUnitId "unit_kPa". The bypass view model is created with the same channel
        /// number as the input. When the database is available, the default static pressure sensor
        /// and ex protection are preselected. SetOriginals is called only after both are assigned,
        /// so it sees these defaults.
        /// </summary>
        protected virtual SensorInputViewModel CreateSensorInput(ChannelEnum channelNumber)
        {
            var bypass = new BypassAffectsCokViewModel((int)channelNumber);

            var ret = new SensorInputViewModel((int)channelNumber, channelNumber, bypass, sensor => sensor.MeasuringUnitId == "unit_kPa");
            if (_componentDatabase != null)
            {
                ret.SelectedSensor = _componentDatabase.DefaultComponent.DefaultStaticPressureSensor;
                ret.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                ret.SetOriginals();
            }
            return ret;
        }

#pragma warning disable CS0414 // The field 'CylinderPressureCombinedProfile._ba_systemState' is assigned but its value is never used
        protected BlockAddress _ba_systemState = new BlockAddress((byte)25, 1);
#pragma warning restore CS0414 // The field 'CylinderPressureCombinedProfile._ba_systemState' is assigned but its value is never used

        /// <summary>
        /// A failed database lookup is logged, not rethrown, so construction always continues into
        /// InitSubviewmodels. Because that method and the Create* hooks are virtual, a derived
        /// override runs here before the derived constructor body has run.
        /// </summary>
        public CylinderPressureCombinedProfile()
        {
            try
            {
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Unable to get dependencies", ex);
                }
            }
            InitSubviewmodels();
        }

        /// <summary>
        /// Creation order matters. The measurement needs both inputs. The current outputs need the
        /// measurement. The digital outputs need BasicSetting, DigitalInPins and the measurement.
        /// The mapping needs the digital inputs, both digital outputs and both bypass view models,
        /// so it must be created last.
        /// </summary>
        protected virtual void InitSubviewmodels()
        {
            this._overviewModel = new WendyOverviewModel(this);
            this._overviewModel.Profile = this;

            this.BasicSetting = new DixonMonitorBasicViewModel(new DixonMonitorCardDeviceType().DisplayName);
            this.BasicSetting.Profile = this;

            this.Input1 = CreateSensorInput(ChannelEnum.Channel1);
            this.Input1.Profile = this;
            this.Input2 = CreateSensorInput(ChannelEnum.Channel2);
            this.Input2.Profile = this;

            //channel 2 is always the same as channel 1
            this.Input2.BypassAffectsCokViewModel.IsEditable = false;
            Input1.BypassAffectsCokViewModel.BypassAffectsChanged += () => Input2.BypassAffectsCokViewModel.BypassAffectsCok = Input1.BypassAffectsCokViewModel.BypassAffectsCok;

            // The limit-level multiplier is hidden on the digital inputs, as it is on each digital
            // output's multi-threshold view below.
            this.DigitalInPins = CreateDigitalInViewModel();
            this.DigitalInPins.HideLimitLevelMultiplier();
            this.DigitalInPins.Profile = this;

            this.MeasurementViewModel = CreateMeasurementViewModel(this.Input1, this.Input2);
            this.MeasurementViewModel.Profile = this;

            this.CurrentOut1 = new AnalogOutputViewModel(1, new IScalarMeasurement[]{ this.MeasurementViewModel });
            this.CurrentOut1.Profile = this;
            this.CurrentOut2 = new AnalogOutputViewModel(2, new IScalarMeasurement[]{ this.MeasurementViewModel });
            this.CurrentOut2.Profile = this;

            // Each digital output is bound to its own channel: DigitalOut1 uses Channel1Ok and
            // Input1, and DigitalOut2 uses Channel2Ok and Input2. Both share the digital inputs
            // and the measurement as feeder. The multi-threshold view may be absent, hence the
            // null check.
            this.DigitalOut1 = CreateDigitalOutputViewModel(1, MeasurementViewModel.Channel1Ok, Input1, DigitalInPins, this.MeasurementViewModel);
            this.DigitalOut1.Profile = this;
            var mtvm1 = this.DigitalOut1.getMultiThresholdViewModel();
            if (mtvm1 != null)
            {
                mtvm1.ShowMultiplierValue = false;
            }

            this.DigitalOut2 = CreateDigitalOutputViewModel(2, MeasurementViewModel.Channel2Ok, Input2, DigitalInPins, this.MeasurementViewModel);
            this.DigitalOut2.Profile = this;
            var mtvm2 = this.DigitalOut2.getMultiThresholdViewModel();
            if (mtvm2 != null)
            {
                mtvm2.ShowMultiplierValue = false;
            }

            this.DigitalOutputMapping = CreateDigitalOutputMapping();
            this.DigitalOutputMapping.Profile = this;

            // Input1 is routed through the virtual Input1_PropertyChanged so a derived profile can
            // react to first-channel edits. Every other child goes straight to the forwarding
            // handler.
            this.BasicSetting.PropertyChanged += this.HasChanges_PropertyChanged;
            this.Input1.PropertyChanged += Input1_PropertyChanged;
            this.Input2.PropertyChanged += this.HasChanges_PropertyChanged;
            this.DigitalInPins.PropertyChanged += this.HasChanges_PropertyChanged;
            this.MeasurementViewModel.PropertyChanged += this.HasChanges_PropertyChanged;
            this.CurrentOut1.PropertyChanged += this.HasChanges_PropertyChanged;
            this.CurrentOut2.PropertyChanged += this.HasChanges_PropertyChanged;
            this.DigitalOut1.PropertyChanged += this.HasChanges_PropertyChanged;
            this.DigitalOut2.PropertyChanged += this.HasChanges_PropertyChanged;
            this.DigitalOutputMapping.PropertyChanged += this.HasChanges_PropertyChanged;

            this.DigitalOut1.SetDefaultLimits();
            this.DigitalOut2.SetDefaultLimits();
        }

        /// <summary>
        /// Extension point for Input1 changes. The base behaviour only forwards HasChanges
        /// notifications.
        /// </summary>
        protected virtual void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.HasChanges_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Only a "HasChanges" notification from a child is re-raised. Other property changes are
        /// ignored, so listeners on the profile see one notification kind rather than every field
        /// edit.
        /// </summary>
        protected void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                this.RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// True as soon as any of the ten child view models reports changes. The overview model is
        /// not part of this check.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                return 
                    this.BasicSetting.HasChanges
                    || this.Input1.HasChanges 
                    || this.Input2.HasChanges 
                    || this.DigitalInPins.HasChanges 
                    || this.MeasurementViewModel.HasChanges 
                    || this.CurrentOut1.HasChanges 
                    || this.CurrentOut2.HasChanges 
                    || this.DigitalOut1.HasChanges 
                    || this.DigitalOut2.HasChanges
                    || this.DigitalOutputMapping.HasChanges
                    ;
            }
        }

        /// <summary>
        /// The order of the returned list is the order of the groups: overview first, then the
        /// other children, with the digital inputs last even though they are created earlier.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> ret = new List<ProfileConfigGroup>();
            ret.AddRange(this._overviewModel.ConfigGroups);
            ret.AddRange(this.BasicSetting.ConfigGroups);
            ret.AddRange(this.Input1.ConfigGroups);
            ret.AddRange(this.Input2.ConfigGroups);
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
        /// Marks a change by stamping BasicSetting.LastChange with the current display date and
        /// time. It does not set a flag.
        /// </summary>
        public override void SetHasChanges()
        {
            BasicSetting.LastChange = DateAndTimeFormater.CurrentDisplayDateTime( DateTimeFormatEnum.DateAndTime );
        }

        protected virtual CylinderPressureMeasurementViewModel CreateMeasurementViewModel(ISensorInputExt _sensorInput1, ISensorInputExt _sensorInput2)
        {
            return new CylinderPressureMeasurementViewModel(_sensorInput1, _sensorInput2);
        }

        /// <summary>
        /// Each digital output gets a single OutputSettings in which only the multi-threshold
        /// output type is enabled and multiple thresholds are not shown. BasicSetting is passed in,
        /// so it must already exist when this is called.
        /// </summary>
        protected virtual DigitalOutputViewModel CreateDigitalOutputViewModel(
            int ChannelNo,
            IChannelOk measurement,
            SensorInputViewModel sensorInput,
            AbstractDigitalInViewModel _feederDI = null,
            params IMeasurement[] availableFeeder)
        {
            var os1 = new OutputSettings()
                {
                    EnableEnergyInBandByOrdersLimitsDigitalOutput = false,
                    EnableNotFirstOrderDigitalOutput = false,
                    EnableMultiThresholdDigitalOutput = true,
                    EnableEnergyInBandLimitsDigitalOutput = false,
                    EnablePeakVueDigitalOutput = false,
                    EnableBandLimitsDigitalOutput = false,
                    EnableGapVoltageDigitalOutput = false,
                    EnablePeakPhaseDigitalOutput = false,
                    ShowMultipleThresholds = false
                };

            return new DigitalOutputViewModel( ChannelNo, 
                new IOutputSettings[] { os1 }, 
                measurement, 
                sensorInput,
                _feederDI,
                this.BasicSetting,
                availableFeeder );
        }

        protected virtual DigitalOutputMappingViewModel CreateDigitalOutputMapping()
        {
            return new DigitalOutputMappingViewModel(DigitalInPins, DigitalOut1, DigitalOut2, Input1.BypassAffectsCokViewModel, Input2.BypassAffectsCokViewModel);
        }

        protected virtual DigitalInViewModel CreateDigitalInViewModel()
        {
            return new DigitalInViewModel(BasicSetting);
        }

        /// <summary>
        /// A missing or non-string resource value leaves the report name null because of the "as"
        /// cast.
        /// </summary>
        protected override string GetReportProfileNames()
        {
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblCylinderpressureCombined"] as string;
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }

        /// <summary>
        /// Header and status checks run before any child is read. A configuration for another
        /// profile or an unsupported version throws in ReadMetaDataFromContainer before any child
        /// state is touched. The children are read in a fixed order, with the current outputs last.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            AtgContainer atgContainer = (config as AbstractWendyConfig)?.ConfigContainer;

            this.ReadMetaDataFromContainer(atgContainer);
            this.ReadHeaderFromContainer(atgContainer);
            this.ReadStatusManagerFromContainer(atgContainer);

            this.BasicSetting.ReadFromContainer(atgContainer);
            this.Input1.ReadFromContainer(atgContainer);
            this.Input2.ReadFromContainer(atgContainer);
            this.DigitalInPins.ReadFromContainer(atgContainer);
            this.MeasurementViewModel.ReadFromContainer(atgContainer);
            this.DigitalOut1.ReadFromContainer(atgContainer);
            this.DigitalOut2.ReadFromContainer(atgContainer);
            this.DigitalOutputMapping.ReadFromContainer(atgContainer);
            this.CurrentOut1.ReadFromContainer(atgContainer);
            this.CurrentOut2.ReadFromContainer(atgContainer);
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            AtgContainer atgContainer = (config as AbstractWendyConfig)?.ConfigContainer;

            this.WriteMetaDataToContainer(atgContainer);
            this.WriteHeaderToContainer(atgContainer);
            this.WriteStatusManagerToContainer(atgContainer);

            this.BasicSetting.WriteToContainer(atgContainer);
            this.Input1.WriteToContainer(atgContainer);
            this.Input2.WriteToContainer(atgContainer);
            this.DigitalInPins.WriteToContainer(atgContainer);

            // Before the measurement is serialized, its simulation manager is told which scalar
            // sources the two current outputs currently select, in output 1 then output 2 order.
            this.MeasurementViewModel.SimManager.SetSelectedSources(new List<AbstractScalarSource>{ CurrentOut1.SelectedSource, CurrentOut2.SelectedSource });
            this.MeasurementViewModel.WriteToContainer(atgContainer);

            this.DigitalOut1.WriteToContainer(atgContainer);
            this.DigitalOut2.WriteToContainer(atgContainer);
            // The mapping receives its own list copy of the digital inputs' available functions.
            this.DigitalOutputMapping.WriteToContainer(atgContainer, new List<DixonMonitorFunctionProperty>(this.DigitalInPins.AllAvailableFunctions));

            this.CurrentOut1.WriteToContainer(atgContainer);
            this.CurrentOut2.WriteToContainer(atgContainer);

            // Software functions and status metadata are written only after every child has
            // written its blocks.
            this.WriteSwFunctionsToMetaData(atgContainer);
            this.WriteStatusMetaDataToContainer(atgContainer, config as AbstractWendyConfig);

            // The status metadata is fetched, modified and stored back. The channel-ok info for
            // channels 1 and 2 and the application-independent log events are added after the data
            // UID update.
            ProfileHelper.UpdateDataMetaDataUid(atgContainer);
            var md = ProfileHelper.GetStatusMetaData(atgContainer);

            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(md, 1);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(md, 2);

            LogEvtHelper.AddUmApplicationIndependantLogEvents(md);
            ProfileHelper.SetStatusMetaData(atgContainer, md);
        }

        /// <summary>
        /// Follows the get, modify, set pattern on the status metadata. It writes user and card
        /// info, the Modbus profile-type constant under "Data.General.ProfileId1.C", hardware state
        /// fields, the configuration version, and the physical-quantity ids derived from the unit
        /// of each input.
        /// </summary>
        protected virtual void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
        {
            var metaData = ProfileHelper.GetStatusMetaData(configContainer);
            CardInfoMetaData.WriteUserInfoToContainer(metaData, config);
            metaData.SetElement("Data.General.ProfileId1.C", global::DixonProfileModule.Modbus.CylinderPressureCombinedModbusParser.ProfileTypeConst);
            HardwareState.AddCardInfo(metaData, "Data");
            HardwareState.AddHWStateFields(metaData, "Data");
            WriteConfigurationVersion(metaData);
            WritePhysicalQuantity(metaData, "Channel", (ushort)(byte)Units.GetPhysicalQuantity(Input1.UnitId).Id, (ushort)Units.GetPhysicalQuantity(Input2.UnitId).Id);

            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        /// <summary>
        /// The basis block (10, 1) is fetched before the inactivity check. When
        /// ProfileHelper.checkInactive() is true, nothing is validated. Otherwise a name mismatch
        /// or an unaccepted version throws ProfileConstandException carrying the offending path.
        /// </summary>
        protected virtual void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            var basisInfoBlock = configContainer.GetBlock<BasisInfo>(10, 1);

            if (ProfileHelper.checkInactive())
            {
                return;
            }

            if (basisInfoBlock.GetValue<string>("Profile.Name") != this.ProfileName)
            {
                throw new ProfileConstandException("Profile.Name");
            }
            if (!IsValidProfileVersion(basisInfoBlock.GetValue<string>("Profile.Version")))
            {
                throw new ProfileConstandException("Profile.Version");
            }
        }

        /// <summary>
        /// Always writes PROFILE_NAME, version "0.2" and the assembly's informational version into
        /// the basis block. It then labels the combined-channel card info group "CC" with field
        /// "MM" holding the measurement key, and names the groups "C1" and "C2".
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            var basisInfoBlock = configContainer.GetBlock<BasisInfo>(10, 1);
            basisInfoBlock.SetValue("Profile.Name", this.ProfileName);
            basisInfoBlock.SetValue("Profile.Version", this.ProfileVersion);
            MyAssemblyInfo info = new MyAssemblyInfo();
            basisInfoBlock.SetValue("Profile.ConfigurationVersion", info.InformationalVersion);

            var m = ProfileHelper.GetStatusMetaData(configContainer);

            m.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("CC") + ".TT", "lblCombinedChannel");
            m.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "MM") + ".TT", "lblMeasurement");
            m.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "MM") + ".TT", MeasurementViewModel.MeasurementKey);

            m.SetElement("GUI.Channels.Combined.Measurement.TT", MeasurementViewModel.MeasurementKey);

            m.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
            m.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");

            ProfileHelper.SetStatusMetaData(configContainer, m);
        }

        /// <summary>
        /// Writes fixed temperature limits of 70 for alarm and 85 for shutdown into status block
        /// (4, 1). Internal state slot 15 gets the TEMP_ALARM mask with expectation value 0.
        /// </summary>
        private void WriteStatusManagerToContainer(AtgContainer configContainer)
        {
            var sysStateConst = new SystemStateConst();
            var statusManager = configContainer.GetBlock<StatusManager>(4, 1);
            statusManager.Temperaturealarm = 70.0f;
            statusManager.Temperatureshutdown = 85.0f;
            statusManager.Internalstate[15].Internalstatusmask = (int)sysStateConst.TEMP_ALARM;
            statusManager.Internalstate[15].Expectationvalue = 0;
        }

        private void ReadStatusManagerFromContainer(AtgContainer configContainer)
        {
            var sysStateConst = new SystemStateConst();
            var statusManager = configContainer.GetBlock<StatusManager>(4, 1);
            if (ProfileHelper.checkInactive())
            {
                return;
            }
        }

        /// <summary>
        /// Accepts only application type 1 and an output-valid time of 12 seconds. These are
        /// exactly the values WriteHeaderToContainer writes, so a configuration saved by this
        /// profile passes. The check is skipped when ProfileHelper.checkInactive() is true.
        /// </summary>
        private void ReadHeaderFromContainer(AtgContainer configContainer)
        {
            var header = configContainer.GetBlock<PelraVia.GeneratedCode.Header>(17, 1);

            if (ProfileHelper.checkInactive())
            {
                return;
            }
            if (header.Selectedapplicationtype != 1)
            {
                throw new ProfileConstandException("Header.Applicationtype");
            }
            if (header.Outputvalidtime_Sec != 12)
            {
                throw new ProfileConstandException("Header.Outputvalidtime_Sec");
            }
        }

        private void WriteHeaderToContainer(AtgContainer configContainer)
        {
            var header = configContainer.GetBlock<PelraVia.GeneratedCode.Header>(17, 1);
            header.Selectedapplicationtype = (ushort)1;
            header.Outputvalidtime_Sec = (ushort)12;
        }

        /// <summary>
        /// Returns a configuration whose container only has Index 1 set. The profile's blocks are
        /// filled by a later WriteToContainer.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            var ret = new WendyConfig { ConfigContainer = new AtgContainer { Index = (ushort)1 } };
            return ret;
        }
    }
}
